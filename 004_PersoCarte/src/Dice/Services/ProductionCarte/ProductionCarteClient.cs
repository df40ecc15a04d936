#pragma warning disable
namespace Dice.Services.ProductionCarte
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ProductionCarteClient : System.ServiceModel.ClientBase<IProductionCarte>, IProductionCarte
    {
        public ProductionCarteClient() :
                base(ProductionCarteClient.GetDefaultBinding(), ProductionCarteClient.GetDefaultEndpointAddress())
        {
            this.Endpoint.Name = EndpointConfiguration.WSHttpBinding_IProductionCarte.ToString();
        }

        public ProductionCarteClient(EndpointConfiguration endpointConfiguration) :
                base(ProductionCarteClient.GetBindingForEndpoint(endpointConfiguration), ProductionCarteClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public ProductionCarteClient(EndpointConfiguration endpointConfiguration, string remoteAddress) :
                base(ProductionCarteClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
            // An https address gets transport security (TLS, with the server's certificate checked).
            if (remoteAddress.StartsWith("https:", System.StringComparison.OrdinalIgnoreCase))
            {
                ((System.ServiceModel.WSHttpBinding)this.Endpoint.Binding).Security.Mode = System.ServiceModel.SecurityMode.Transport;
            }
        }

        public ProductionCarteClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) :
                base(ProductionCarteClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public ProductionCarteClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public AccesCommon.Models.Salle[] ListeSalles()
        {
            return base.Channel.ListeSalles();
        }

        public AccesCommon.Models.Terminal[] ListeTerminaux()
        {
            return base.Channel.ListeTerminaux();
        }

        public System.Nullable<System.Guid> NouveauTerminal(string libelle)
        {
            return base.Channel.NouveauTerminal(libelle);
        }

        public bool MiseAJourSalleAssociee(System.Guid termId, System.Guid salleId)
        {
            return base.Channel.MiseAJourSalleAssociee(termId, salleId);
        }

        public AccesCommon.Models.TerminalAction GetAction(System.Guid termId)
        {
            return base.Channel.GetAction(termId);
        }

        public bool MiseAJourAction(System.Guid termId, AccesCommon.ActionTerminal actionTerminal, AccesCommon.EtatActionTerminal etatActionTerminal)
        {
            return base.Channel.MiseAJourAction(termId, actionTerminal, etatActionTerminal);
        }

        public bool EnvoiTraces(System.Guid termId, string log)
        {
            return base.Channel.EnvoiTraces(termId, log);
        }

        public Models.ProductionCarte.Informations GetInformations(System.Guid terminalId, string version, string lecteur, string adressesIP)
        {
            return base.Channel.GetInformations(terminalId, version, lecteur, adressesIP);
        }

        public bool HaveMiseAJour(System.Guid terminalId, System.DateTime currentUpdate, string version, string lecteur, string adressesIP)
        {
            return base.Channel.HaveMiseAJour(terminalId, currentUpdate, version, lecteur, adressesIP);
        }

        public string GetAspect(System.Guid aspectId)
        {
            return base.Channel.GetAspect(aspectId);
        }

        public int CountCard(System.Guid terminalId, System.Guid serviceId)
        {
            return base.Channel.CountCard(terminalId, serviceId);
        }

        public AccesImpDoc.Models.InfoCarte NextCard(System.Guid terminalId, System.Guid serviceId)
        {
            return base.Channel.NextCard(terminalId, serviceId);
        }

        public bool ProductionEchec(System.Guid carteId)
        {
            return base.Channel.ProductionEchec(carteId);
        }

        public bool ProductionOk(System.Guid carteId, System.Guid serviceId, AccesCarte.TypeCarte typeCarte, string numeroCarte)
        {
            return base.Channel.ProductionOk(carteId, serviceId, typeCarte, numeroCarte);
        }

        public bool RecyclageCarte(AccesCarte.TypeCarte typeCarte, string numeroCarte)
        {
            return base.Channel.RecyclageCarte(typeCarte, numeroCarte);
        }

        public int CountDoc(System.Guid terminalId, System.Guid serviceId)
        {
            return base.Channel.CountDoc(terminalId, serviceId);
        }

        public AccesImpDoc.Models.InfoCarte NextDoc(System.Guid terminalId, System.Guid serviceId)
        {
            return base.Channel.NextDoc(terminalId, serviceId);
        }

        public bool ImpressionDocOk(System.Guid terminalId, System.Guid serviceId, System.Guid congressisteId)
        {
            return base.Channel.ImpressionDocOk(terminalId, serviceId, congressisteId);
        }

        public bool CreateCarteCongressiste(System.Guid terminalId, Models.ProductionCarte.Congressiste congressiste)
        {
            return base.Channel.CreateCarteCongressiste(terminalId, congressiste);
        }

        public bool PersoSeulCarteCongressiste(System.Guid terminalId, string matricule)
        {
            return base.Channel.PersoSeulCarteCongressiste(terminalId, matricule);
        }

        public string RetraitCarteCongressiste(System.Guid terminalId, System.Guid serviceId, string matricule)
        {
            return base.Channel.RetraitCarteCongressiste(terminalId, serviceId, matricule);
        }

        public AccesImpDoc.Models.DocumentAImprimer GetBilletPapierAImprimer(System.Guid congressisteId)
        {
            return base.Channel.GetBilletPapierAImprimer(congressisteId);
        }

        public AccesImpDoc.Models.DocumentAImprimer[] GetDocumentsAImprimer(System.Guid congressisteId, System.Guid serviceId)
        {
            return base.Channel.GetDocumentsAImprimer(congressisteId, serviceId);
        }

        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)this).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)this).EndOpen));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBinding_IProductionCarte))
            {
                System.ServiceModel.WSHttpBinding result = new System.ServiceModel.WSHttpBinding();
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.SecurityMode.None;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Le point de terminaison nommé \'{0}\' est introuvable.", endpointConfiguration));
        }

        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBinding_IProductionCarte))
            {
                return new System.ServiceModel.EndpointAddress(new System.Uri("http://server.example/Acces/admin/ws/ProductionCarte.svc"), new System.ServiceModel.DnsEndpointIdentity("localhost"));
            }
            throw new System.InvalidOperationException(string.Format("Le point de terminaison nommé \'{0}\' est introuvable.", endpointConfiguration));
        }

        private static System.ServiceModel.Channels.Binding GetDefaultBinding()
        {
            return ProductionCarteClient.GetBindingForEndpoint(EndpointConfiguration.WSHttpBinding_IProductionCarte);
        }

        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress()
        {
            return ProductionCarteClient.GetEndpointAddress(EndpointConfiguration.WSHttpBinding_IProductionCarte);
        }

        public enum EndpointConfiguration
        {

            WSHttpBinding_IProductionCarte,
        }
    }
}
#pragma warning restore
