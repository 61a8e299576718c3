namespace Selvivo.Instruments
{
    /// <summary>
    /// Ids of the measured-data item types (MeasuredDataItemType.AutoID).
    /// </summary>
    public static class MeasuredDataItemTypes
    {
        public const int Customer = 1;
        public const int Location = 2;
        public const int Distribution = 3;
        public const int Group = 4;
    }
}
