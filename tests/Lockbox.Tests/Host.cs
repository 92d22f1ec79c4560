using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using PX.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alvinix.LB.Tests
{
    /// <summary>The host's part in the tests: an empty database and a web request with a session.</summary>
    public abstract class HostTest
    {
        protected HostTest()
        {
            PXDatabase.Clear();
            var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
        }

        /// <summary>The upload dialog: the file goes into the session under the screen's key.</summary>
        protected static void PutUploadedFile(string name, string content) =>
            HttpContext.Current.Session[QUAVEROPaymentEntry.SessionKey] = new PX.SM.FileInfo(Guid.NewGuid(), name, null, Encoding.ASCII.GetBytes(content));
    }
}
