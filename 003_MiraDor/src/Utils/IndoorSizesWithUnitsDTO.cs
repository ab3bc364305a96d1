namespace MiraDor.Utils
{
    /// <summary>
    /// One indoor unit size row; Length holds the number of units typed for it.
    /// </summary>
    public class IndoorSizesWithUnitsDTO
    {
        public int Id { get; set; }
        public int Size { get; set; }
        public string Formatter { get; set; }
        public string QuantityText { get; set; }
        public string Length { get; set; }

        public string SizeText => string.Format(Formatter, Size);
    }
}
