/*
 * Subclass of DevExpress's DocumentCommandProvider that adds no members and behaves exactly like
 * its base.
 */
using DevExpress.Xpf.Printing;

namespace ZenmeRex.UserControls.CustomControls
{
    public class DevExpressDocumentCommandProvider : DocumentCommandProvider
    {
        public DevExpressDocumentCommandProvider()
        {
        }
    }
}
