/*
 * WCF contract with one GET operation that reads a library and item ids from the query string and
 * returns a wrapped JSON string.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Prirolin.SharePoint.Services
{
	[ServiceContract(Namespace = "http://velvozo.com/soap")]
	public interface IJavaScriptSupport
	{
		[OperationContract]
		[WebInvoke(Method = "GET", BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/CreateLinkEmailBody?l={library}&ids={items}")]
		string CreateLinkEmailBody(string library, string items);
	}
}
