// Stand-in for SharePoint's service host factory of its _vti_bin services (Microsoft.SharePoint.Client.Services): a WebHttp host.
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace Microsoft.SharePoint.Client.Services
{
    public class MultipleBaseAddressWebServiceHostFactory : ServiceHostFactory
    {
        public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
        {
            return new WebServiceHost(System.Web.Compilation.BuildManager.GetType(constructorString, true), baseAddresses);
        }
    }
}
