namespace MiraDor.Portable.Model
{
    /// <summary>
    /// The figures of a finished refrigerant calculation, as shown and as sent by e-mail.
    /// </summary>
    public class ModelCalculationResultDTO
    {
        public string ModelName { get; set; }
        public string ModelType { get; set; }
        public decimal? TotalPipeLength { get; set; }
        public int MaxPipeLength { get; set; }
        public decimal AdditionalLengthCharge { get; set; }
        public decimal TotalCharge { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal FactoryChargeKg { get; set; }
        public bool ShowInformation { get; set; }
    }
}
