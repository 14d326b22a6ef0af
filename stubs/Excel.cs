// STAND-IN for Microsoft.Office.Interop.Excel: Excel is a host program that isn't on this machine.
// Only Application.Hwnd, the one member the page names, is here; no Excel window exists, so it is 0.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public int Hwnd
        {
            get { return 0; }
        }
    }
}
