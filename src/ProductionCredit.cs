using System;

/// <summary>
/// A Production credit group, made up of the Title, Subtitle and a number of names.
/// </summary>
[Serializable]
public class ProductionCredit
{
    /// <summary>
    /// Public fields so Unity serializes them with the object.
    /// </summary>
    public string Title;
    public string Subtitle;
    public string[] Names;
}
