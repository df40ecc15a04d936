using Dice.Services.ProductionCarte;

namespace PersoCarte.Services;

/// <summary>
/// The ProductionCarte web service's generated client, pointed at a server: the service is at
/// /admin/ws/ProductionCarte.svc under the server's address.
/// </summary>
public class ProductionCarteService : ProductionCarteClient
{
    /// <summary>The client of the server set in Paramètres.</summary>
    public ProductionCarteService() : this(App.Settings.AdresseServeur)
    {
    }

    public ProductionCarteService(string adresse)
        : base(EndpointConfiguration.WSHttpBinding_IProductionCarte, adresse + "/admin/ws/ProductionCarte.svc")
    {
    }
}
