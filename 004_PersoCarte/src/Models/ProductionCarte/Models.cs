/*
 * Defines the contracts for one combined payload and for a single attendee record. Informations
 * groups a Congres, an AccesCommon.Models.Salle, a ParamsExposants, an update time and arrays of
 * Service, DefinitionAspectCarte and Picto into one object graph that is serialized as a whole.
 * Congres inherits its dates, labels and key fields from CongresWithKeys and CongresBase, and
 * Service inherits its times and categories from ServiceBase. Congressiste extends
 * AccesImpDoc.Models.InfosCongressiste with address, contact and payment fields. None of the types
 * holds logic or shared state; each property reads or writes its own field.
 */
namespace Models.ProductionCarte
{
    /// <summary>
    /// Every nested member is a reference or an array, and each may be null if the sender left it
    /// out, so consumers should check before dereferencing. Members serialize in this order:
    /// AspectsCarte, Congres, Id, LastUpdate, Libelle, ParamsExposants, Pictos, Salle, Services.
    /// Arrays are returned by reference, so changing an element changes this Informations.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Informations", Namespace="http://schemas.datacontract.org/2004/07/Models.ProductionCarte")]
    public class Informations
    {
        
        /// <summary>
        /// No code here connects these entries to Service.AspectCarteId or ServiceBase.AspectId.
        /// Any lookup by Id, and the handling of a missing or duplicate Id, is left to the code
        /// that reads the graph.
        /// </summary>
        private Models.ProductionCarte.DefinitionAspectCarte[] AspectsCarteField;
        
        /// <summary>
        /// Typed as the most derived Congres, so only a Congres instance can be assigned, not a
        /// CongresBase or a CongresWithKeys. When serialized it carries the inherited key fields
        /// along with the dates and labels.
        /// </summary>
        private Models.ProductionCarte.Congres CongresField;
        
        private System.Guid IdField;
        
        /// <summary>
        /// No code here sets LastUpdate; it holds whatever the sender supplied. A missing element
        /// reads as DateTime.MinValue, which any freshness comparison would treat as the oldest
        /// possible time.
        /// </summary>
        private System.DateTime LastUpdateField;
        
        private string LibelleField;
        
        /// <summary>
        /// Null when absent. Reading PassPhraseEBadge through this member therefore needs a null
        /// check on ParamsExposants first.
        /// </summary>
        private Models.ProductionCarte.ParamsExposants ParamsExposantsField;
        
        private Models.ProductionCarte.Picto[] PictosField;
        
        /// <summary>
        /// Uses the Salle contract from AccesCommon.Models. Its elements are written under that
        /// type's own contract namespace, not the ProductionCarte one, and the two must stay
        /// aligned with the other side independently.
        /// </summary>
        private AccesCommon.Models.Salle SalleField;
        
        /// <summary>
        /// Typed as the derived Service, so each element carries both the ServiceBase members and
        /// the Service extras. A ServiceBase instance cannot be placed in this array.
        /// </summary>
        private Models.ProductionCarte.Service[] ServicesField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Models.ProductionCarte.DefinitionAspectCarte[] AspectsCarte
        {
            get
            {
                return this.AspectsCarteField;
            }
            set
            {
                this.AspectsCarteField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Models.ProductionCarte.Congres Congres
        {
            get
            {
                return this.CongresField;
            }
            set
            {
                this.CongresField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastUpdate
        {
            get
            {
                return this.LastUpdateField;
            }
            set
            {
                this.LastUpdateField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Libelle
        {
            get
            {
                return this.LibelleField;
            }
            set
            {
                this.LibelleField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Models.ProductionCarte.ParamsExposants ParamsExposants
        {
            get
            {
                return this.ParamsExposantsField;
            }
            set
            {
                this.ParamsExposantsField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Models.ProductionCarte.Picto[] Pictos
        {
            get
            {
                return this.PictosField;
            }
            set
            {
                this.PictosField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AccesCommon.Models.Salle Salle
        {
            get
            {
                return this.SalleField;
            }
            set
            {
                this.SalleField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Models.ProductionCarte.Service[] Services
        {
            get
            {
                return this.ServicesField;
            }
            set
            {
                this.ServicesField = value;
            }
        }
    }

    /// <summary>
    /// Adds no members but has its own contract name and namespace. A serialized instance is
    /// therefore tagged as Congres, and the receiving side must recognise that name. Its data are
    /// exactly those of CongresWithKeys.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Congres", Namespace="http://schemas.datacontract.org/2004/07/Models.ProductionCarte")]
    public class Congres : Models.CongresWithKeys
    {
    }

    /// <summary>
    /// Holds a single string. It is a separate contract so that Informations can carry it as one
    /// member that may be null.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ParamsExposants", Namespace="http://schemas.datacontract.org/2004/07/Models.ProductionCarte")]
    public class ParamsExposants
    {
        
        /// <summary>
        /// No length, emptiness or encoding check is made here. Null, empty and any other string
        /// are stored and serialized as given.
        /// </summary>
        private string PassPhraseEBadgeField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PassPhraseEBadge
        {
            get
            {
                return this.PassPhraseEBadgeField;
            }
            set
            {
                this.PassPhraseEBadgeField = value;
            }
        }
    }

    /// <summary>
    /// Carries both raw bytes (File) and a string (Xml). Nothing here states which one a reader
    /// should use or requires either to be present, so both may be null. Members serialize as File,
    /// Id, Libelle, Type, Xml.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="DefinitionAspectCarte", Namespace="http://schemas.datacontract.org/2004/07/Models.ProductionCarte")]
    public class DefinitionAspectCarte
    {
        
        /// <summary>
        /// The getter returns the stored array, not a copy, so changes made through it affect this
        /// definition.
        /// </summary>
        private byte[] FileField;
        
        private System.Guid IdField;
        
        private string LibelleField;
        
        /// <summary>
        /// Type is a non-nullable enum. An absent element therefore reads as the enum's zero value,
        /// which may or may not be a named member of TypeAspectCarte.
        /// </summary>
        private AccesCommon.TypeAspectCarte TypeField;
        
        /// <summary>
        /// Stored as a string with no parsing here, so malformed XML only shows up where the text
        /// is later loaded.
        /// </summary>
        private string XmlField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] File
        {
            get
            {
                return this.FileField;
            }
            set
            {
                this.FileField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Libelle
        {
            get
            {
                return this.LibelleField;
            }
            set
            {
                this.LibelleField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AccesCommon.TypeAspectCarte Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Xml
        {
            get
            {
                return this.XmlField;
            }
            set
            {
                this.XmlField = value;
            }
        }
    }

    /// <summary>
    /// Holds only an Id and an image payload. Nothing here checks that Ids are unique within
    /// Informations.Pictos or that Image is non-empty.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Picto", Namespace="http://schemas.datacontract.org/2004/07/Models.ProductionCarte")]
    public class Picto
    {
        
        private System.Guid IdField;
        
        /// <summary>
        /// Returned by reference, and no image format is recorded. A null value means the sender
        /// sent no image.
        /// </summary>
        private byte[] ImageField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Image
        {
            get
            {
                return this.ImageField;
            }
            set
            {
                this.ImageField = value;
            }
        }
    }

    /// <summary>
    /// Extends ServiceBase, so a serialized Service lists the seven base members first, then
    /// AspectCarteId, FiltreEtTriLibelle, Mode, ModeLibelle and OrdreInverse. The inherited
    /// AspectId and this AspectCarteId are separate fields, and no code keeps them consistent.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Service", Namespace="http://schemas.datacontract.org/2004/07/Models.ProductionCarte")]
    public class Service : Models.ServiceBase
    {
        
        /// <summary>
        /// Nullable, so a service can have no AspectCarteId at all (null), which is distinct from
        /// Guid.Empty.
        /// </summary>
        private System.Nullable<System.Guid> AspectCarteIdField;
        
        /// <summary>
        /// A string that nothing here parses or validates. Its meaning depends entirely on the code
        /// that consumes it.
        /// </summary>
        private string FiltreEtTriLibelleField;
        
        /// <summary>
        /// Non-nullable enum, so an absent element yields the zero value of ModePersoCarte. Nothing
        /// keeps ModeLibelle consistent with this value.
        /// </summary>
        private AccesCommon.ModePersoCarte ModeField;
        
        /// <summary>
        /// Stored independently of Mode. The text can disagree with the enum, and either one can be
        /// changed without the other.
        /// </summary>
        private string ModeLibelleField;
        
        /// <summary>
        /// A missing element reads as false, so an absent flag and an explicit false look the same.
        /// </summary>
        private bool OrdreInverseField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> AspectCarteId
        {
            get
            {
                return this.AspectCarteIdField;
            }
            set
            {
                this.AspectCarteIdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FiltreEtTriLibelle
        {
            get
            {
                return this.FiltreEtTriLibelleField;
            }
            set
            {
                this.FiltreEtTriLibelleField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AccesCommon.ModePersoCarte Mode
        {
            get
            {
                return this.ModeField;
            }
            set
            {
                this.ModeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ModeLibelle
        {
            get
            {
                return this.ModeLibelleField;
            }
            set
            {
                this.ModeLibelleField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool OrdreInverse
        {
            get
            {
                return this.OrdreInverseField;
            }
            set
            {
                this.OrdreInverseField = value;
            }
        }
    }

    /// <summary>
    /// Extends AccesImpDoc.Models.InfosCongressiste, whose members are serialized before the
    /// eighteen declared here. Every member declared here is a string or a Nullable, so absent data
    /// reads as null rather than as 0 or an empty value. No field is checked, and no two fields are
    /// required to be set together.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Congressiste", Namespace="http://schemas.datacontract.org/2004/07/Models.ProductionCarte")]
    public class Congressiste : AccesImpDoc.Models.InfosCongressiste
    {
        
        /// <summary>
        /// The address, contact and location strings (Adresse1 through Ville) are free text with no
        /// format, length or country-specific check. Each may be null on its own.
        /// </summary>
        private string Adresse1Field;
        
        private string Adresse2Field;
        
        private string CodePostalField;
        
        /// <summary>
        /// DateReglement and MontantReglement are independently nullable. A date without an amount,
        /// or an amount without a date, is stored as given.
        /// </summary>
        private System.Nullable<System.DateTime> DateReglementField;
        
        private string FaxField;
        
        private string FonctionField;
        
        private string GsmField;
        
        private string MailField;
        
        /// <summary>
        /// The decimal keeps the exact value sent, with no rounding, sign or range check. A
        /// negative amount or 0 is accepted and differs from null.
        /// </summary>
        private System.Nullable<decimal> MontantReglementField;
        
        /// <summary>
        /// NumModeReglement, NumTitre, NumTypeInvitation and NumeroCategorie are nullable ints with
        /// no range check. A value of 0 is a real value distinct from null, so callers must not
        /// treat the two as equivalent.
        /// </summary>
        private System.Nullable<int> NumModeReglementField;
        
        private System.Nullable<int> NumTitreField;
        
        private System.Nullable<int> NumTypeInvitationField;
        
        private System.Nullable<int> NumeroCategorieField;
        
        private string PaysField;
        
        private string ProvinceField;
        
        private string TelField;
        
        private string VilleField;
        
        /// <summary>
        /// Nullable, so "no zone" (null) differs from zone 0. No bound is enforced on the number.
        /// </summary>
        private System.Nullable<int> ZoneImpressionField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Adresse1
        {
            get
            {
                return this.Adresse1Field;
            }
            set
            {
                this.Adresse1Field = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Adresse2
        {
            get
            {
                return this.Adresse2Field;
            }
            set
            {
                this.Adresse2Field = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CodePostal
        {
            get
            {
                return this.CodePostalField;
            }
            set
            {
                this.CodePostalField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DateReglement
        {
            get
            {
                return this.DateReglementField;
            }
            set
            {
                this.DateReglementField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Fax
        {
            get
            {
                return this.FaxField;
            }
            set
            {
                this.FaxField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Fonction
        {
            get
            {
                return this.FonctionField;
            }
            set
            {
                this.FonctionField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Gsm
        {
            get
            {
                return this.GsmField;
            }
            set
            {
                this.GsmField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Mail
        {
            get
            {
                return this.MailField;
            }
            set
            {
                this.MailField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> MontantReglement
        {
            get
            {
                return this.MontantReglementField;
            }
            set
            {
                this.MontantReglementField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> NumModeReglement
        {
            get
            {
                return this.NumModeReglementField;
            }
            set
            {
                this.NumModeReglementField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> NumTitre
        {
            get
            {
                return this.NumTitreField;
            }
            set
            {
                this.NumTitreField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> NumTypeInvitation
        {
            get
            {
                return this.NumTypeInvitationField;
            }
            set
            {
                this.NumTypeInvitationField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> NumeroCategorie
        {
            get
            {
                return this.NumeroCategorieField;
            }
            set
            {
                this.NumeroCategorieField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Pays
        {
            get
            {
                return this.PaysField;
            }
            set
            {
                this.PaysField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Province
        {
            get
            {
                return this.ProvinceField;
            }
            set
            {
                this.ProvinceField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Tel
        {
            get
            {
                return this.TelField;
            }
            set
            {
                this.TelField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Ville
        {
            get
            {
                return this.VilleField;
            }
            set
            {
                this.VilleField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ZoneImpression
        {
            get
            {
                return this.ZoneImpressionField;
            }
            set
            {
                this.ZoneImpressionField = value;
            }
        }
    }
}
