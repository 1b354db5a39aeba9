// Replacement for Google.Apis.Auth.Mvc, which NuGet does not serve: the flow metadata that an MVC
// application gives the authorization callback, and the filter that hands the callback its code.
using System.Linq;
using System.Web.Mvc;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;

namespace Google.Apis.Auth.OAuth2.Mvc
{
    public abstract class FlowMetadata
    {
        public abstract IAuthorizationCodeFlow Flow { get; }

        /// <summary>
        /// The callback path under the application.
        /// </summary>
        public virtual string AuthCallback
        {
            get { return "/AuthCallback/IndexAsync"; }
        }

        public abstract string GetUserId(Controller controller);
    }
}

namespace Google.Apis.Auth.OAuth2.Mvc.Filters
{
    /// <summary>
    /// Hands the action its authorizationCode parameter, read from the request's query.
    /// </summary>
    public class AuthorizationCodeActionFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var query = filterContext.HttpContext.Request.QueryString;
            filterContext.ActionParameters["authorizationCode"] =
                new AuthorizationCodeResponseUrl(query.AllKeys.Where(k => k != null).ToDictionary(k => k, k => query[k]));
            base.OnActionExecuting(filterContext);
        }
    }
}
