namespace Torravio.Skladnik
{
    /// <summary>
    /// One read of the barcode reader.
    /// </summary>
    public class Barcode
    {
        public string Code { get; set; }
    }
}
