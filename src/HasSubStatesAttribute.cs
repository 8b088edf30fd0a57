using System;

/// <summary>
/// Marks a state whose dialog leads on to sibling sub-states.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class HasSubStatesAttribute : Attribute
{
}

/// <summary>
/// Marks the state a machine starts in.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DefaultSubstateAttribute : Attribute
{
}
