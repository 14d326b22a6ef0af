// STAND-IN for the product's sign-in. It fills the session the way a signed-in
// user's session is filled: the theme, the selected branch, the financial year and the user, from the
// Web.config appSettings "SignIn.*". Registered as an HttpModule in Web.config.
using System;
using System.Configuration;
using System.Web;

namespace Jalsano.SignIn
{
    public class SignInModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.PostAcquireRequestState += (sender, e) =>
            {
                var session = HttpContext.Current.Session;
                if (session == null || session["SelectedBranchID"] != null)
                    return;
                session["SelectTheme"] = ConfigurationManager.AppSettings["SignIn.Theme"];
                session["SelectedBranchID"] = Convert.ToInt32(ConfigurationManager.AppSettings["SignIn.BranchID"]);
                session["FinYear"] = ConfigurationManager.AppSettings["SignIn.FinYear"];
                session["FinancialYear"] = Convert.ToInt32(ConfigurationManager.AppSettings["SignIn.FinYear"]);
                session["UserID"] = Convert.ToInt32(ConfigurationManager.AppSettings["SignIn.UserID"]);
            };
        }

        public void Dispose()
        {
        }
    }
}
