namespace MiraDor.Utils
{
    /// <summary>
    /// One pipe diameter row with its calculation factor; Length holds the metres typed for it.
    /// </summary>
    public class PipeSizesWithLengthDTO
    {
        public int Id { get; set; }
        public decimal DiameterMillimetres { get; set; }
        public string DiameterInches { get; set; }
        public string Formatter { get; set; }
        public decimal CalculationFactor { get; set; }
        public string Length { get; set; }

        public string DiameterText => string.Format(Formatter, DiameterMillimetres, DiameterInches);
    }
}
