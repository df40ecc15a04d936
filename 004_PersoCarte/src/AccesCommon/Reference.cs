[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IProductionCarte")]
public interface IProductionCarte {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/ListeSalles", ReplyAction="http://tempuri.org/IProductionCarte/ListeSallesResponse")]
    AccesCommon.Models.Salle[] ListeSalles();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/ListeTerminaux", ReplyAction="http://tempuri.org/IProductionCarte/ListeTerminauxResponse")]
    AccesCommon.Models.Terminal[] ListeTerminaux();

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/NouveauTerminal", ReplyAction="http://tempuri.org/IProductionCarte/NouveauTerminalResponse")]
    System.Nullable<System.Guid> NouveauTerminal(string libelle);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/MiseAJourSalleAssociee", ReplyAction="http://tempuri.org/IProductionCarte/MiseAJourSalleAssocieeResponse")]
    bool MiseAJourSalleAssociee(System.Guid termId, System.Guid salleId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/GetAction", ReplyAction="http://tempuri.org/IProductionCarte/GetActionResponse")]
    AccesCommon.Models.TerminalAction GetAction(System.Guid termId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/MiseAJourAction", ReplyAction="http://tempuri.org/IProductionCarte/MiseAJourActionResponse")]
    bool MiseAJourAction(System.Guid termId, AccesCommon.ActionTerminal actionTerminal, AccesCommon.EtatActionTerminal etatActionTerminal);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/EnvoiTraces", ReplyAction="http://tempuri.org/IProductionCarte/EnvoiTracesResponse")]
    bool EnvoiTraces(System.Guid termId, string log);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/GetInformations", ReplyAction="http://tempuri.org/IProductionCarte/GetInformationsResponse")]
    Models.ProductionCarte.Informations GetInformations(System.Guid terminalId, string version, string lecteur, string adressesIP);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/HaveMiseAJour", ReplyAction="http://tempuri.org/IProductionCarte/HaveMiseAJourResponse")]
    bool HaveMiseAJour(System.Guid terminalId, System.DateTime currentUpdate, string version, string lecteur, string adressesIP);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/GetAspect", ReplyAction="http://tempuri.org/IProductionCarte/GetAspectResponse")]
    string GetAspect(System.Guid aspectId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/CountCard", ReplyAction="http://tempuri.org/IProductionCarte/CountCardResponse")]
    int CountCard(System.Guid terminalId, System.Guid serviceId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/NextCard", ReplyAction="http://tempuri.org/IProductionCarte/NextCardResponse")]
    AccesImpDoc.Models.InfoCarte NextCard(System.Guid terminalId, System.Guid serviceId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/ProductionEchec", ReplyAction="http://tempuri.org/IProductionCarte/ProductionEchecResponse")]
    bool ProductionEchec(System.Guid carteId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/ProductionOk", ReplyAction="http://tempuri.org/IProductionCarte/ProductionOkResponse")]
    bool ProductionOk(System.Guid carteId, System.Guid serviceId, AccesCarte.TypeCarte typeCarte, string numeroCarte);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/RecyclageCarte", ReplyAction="http://tempuri.org/IProductionCarte/RecyclageCarteResponse")]
    bool RecyclageCarte(AccesCarte.TypeCarte typeCarte, string numeroCarte);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/CountDoc", ReplyAction="http://tempuri.org/IProductionCarte/CountDocResponse")]
    int CountDoc(System.Guid terminalId, System.Guid serviceId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/NextDoc", ReplyAction="http://tempuri.org/IProductionCarte/NextDocResponse")]
    AccesImpDoc.Models.InfoCarte NextDoc(System.Guid terminalId, System.Guid serviceId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/ImpressionDocOk", ReplyAction="http://tempuri.org/IProductionCarte/ImpressionDocOkResponse")]
    bool ImpressionDocOk(System.Guid terminalId, System.Guid serviceId, System.Guid congressisteId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/CreateCarteCongressiste", ReplyAction="http://tempuri.org/IProductionCarte/CreateCarteCongressisteResponse")]
    bool CreateCarteCongressiste(System.Guid terminalId, Models.ProductionCarte.Congressiste congressiste);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/PersoSeulCarteCongressiste", ReplyAction="http://tempuri.org/IProductionCarte/PersoSeulCarteCongressisteResponse")]
    bool PersoSeulCarteCongressiste(System.Guid terminalId, string matricule);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/RetraitCarteCongressiste", ReplyAction="http://tempuri.org/IProductionCarte/RetraitCarteCongressisteResponse")]
    string RetraitCarteCongressiste(System.Guid terminalId, System.Guid serviceId, string matricule);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/GetBilletPapierAImprimer", ReplyAction="http://tempuri.org/IProductionCarte/GetBilletPapierAImprimerResponse")]
    AccesImpDoc.Models.DocumentAImprimer GetBilletPapierAImprimer(System.Guid congressisteId);

    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductionCarte/GetDocumentsAImprimer", ReplyAction="http://tempuri.org/IProductionCarte/GetDocumentsAImprimerResponse")]
    AccesImpDoc.Models.DocumentAImprimer[] GetDocumentsAImprimer(System.Guid congressisteId, System.Guid serviceId);
}

namespace AccesCommon {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActionTerminal", Namespace="http://schemas.datacontract.org/2004/07/AccesCommon")]
    public enum ActionTerminal : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonDefini = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SuppressionLogs = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DemandeLogs = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reboot = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Arret = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MiseAJour = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EtatActionTerminal", Namespace="http://schemas.datacontract.org/2004/07/AccesCommon")]
    public enum EtatActionTerminal : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonDefini = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Demande = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EnCours = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Termine = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Echec = 4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ModePersoCarte", Namespace="http://schemas.datacontract.org/2004/07/AccesCommon")]
    public enum ModePersoCarte : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrePerso = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lot = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Salle = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Recyclage = 4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TypeAspectCarte", Namespace="http://schemas.datacontract.org/2004/07/AccesCommon")]
    public enum TypeAspectCarte : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Carte = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Papier = 1,
    }
}
