/*
 * Shared identifiers and error codes; FentetiaDemoLockedExceptionCode is compared with
 * Exception.HResult to decide when the demo-locked message is shown.
 */
namespace GalviVia
{
    public class Constant
    {
        public const string ClassId = "6A28A945-790C-4B68-B0F4-34EEB1626EE3";
        public const string ClassIdInProc = "981BAB66-0FC9-4D38-8863-934C8C0A0E2F";
        public const int FentetiaDemoLockedExceptionCode = -2003199591;
        public const int FentetiaNotAvailableExceptionCode = -2003199592;
    }
}
