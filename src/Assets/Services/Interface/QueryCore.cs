namespace Assets.Services.Interface
{
    /// <summary>
    /// What IDataDriverOperator2.Query computes over a field. The operators compute the highest
    /// value, or else the lowest. Counting asks how many entries a table has: its IDs run from 1,
    /// so the count is the highest ID, and Counting is the same query as Maximum.
    /// </summary>
    public enum QueryCore
    {
        Minimum = 0,
        Maximum = 1,
        Max = Maximum,
        MAX = Maximum,
        MAXIMUM = Maximum,
        Counting = Maximum,
    }
}
