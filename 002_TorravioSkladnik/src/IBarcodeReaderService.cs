/*
 * Contract for a barcode reader that raises BarcodeRead with a Barcode and can be paused and
 * resumed.
 */
namespace Torravio.Skladnik
{
    public delegate void BarcodeReaDelegate(Barcode barcode);

    public interface IBarcodeReaderService
    {
        event BarcodeReaDelegate BarcodeRead;
        void Resume();
        void Pause();
    }
}
