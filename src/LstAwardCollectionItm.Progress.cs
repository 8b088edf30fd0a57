public partial class LstAwardCollectionItm
{
    /// <summary>
    /// The share of the collection's awards that are unlocked, from 0 to 1; 0 for an empty
    /// collection.
    /// </summary>
    private float CalcProgressRatio()
    {
        uint count = Data != null ? Data.AwardCount : 0;
        return count > 0 ? (float)Data.UnlockedCount / count : 0f;
    }
}
