/*
 * Defines the base contracts for congresses and services, plus the Categorie records a service
 * carries. CongresBase, CongresWithKeys and Models.ProductionCarte.Congres form one inheritance
 * chain, and ServiceBase is extended by Models.ProductionCarte.Service. The KnownType attributes
 * let DataContractSerializer accept those derived objects wherever a base type is declared. When
 * an object is serialized, base-class members come first and each level's own members follow in
 * alphabetical order. Every property simply reads or writes its private field, so no state is
 * shared between instances.
 */
namespace Models
{
    /// <summary>
    /// A member typed CongresBase may hold a derived instance. Without these KnownType entries the
    /// serializer refuses that subtype with a SerializationException. Both CongresWithKeys and the
    /// ProductionCarte Congres are listed, so removing either one breaks round-tripping of that
    /// subtype through a CongresBase member.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="CongresBase", Namespace="http://schemas.datacontract.org/2004/07/Models")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(CongresWithKeys))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(Models.ProductionCarte.Congres))]
    public class CongresBase
    {
        
        /// <summary>
        /// No check ties DateDebut to DateFin, so an end date earlier than the start date is kept
        /// as given. If either element is missing it reads as DateTime.MinValue.
        /// </summary>
        private System.DateTime DateDebutField;
        
        private System.DateTime DateFinField;
        
        private System.Guid IdField;
        
        /// <summary>
        /// Langue is free text with no format or allowed-value check here. A null value is stored
        /// and serialized as null.
        /// </summary>
        private string LangueField;
        
        private string LibelleField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateDebut
        {
            get
            {
                return this.DateDebutField;
            }
            set
            {
                this.DateDebutField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateFin
        {
            get
            {
                return this.DateFinField;
            }
            set
            {
                this.DateFinField = value;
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
        public string Langue
        {
            get
            {
                return this.LangueField;
            }
            set
            {
                this.LangueField = value;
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
    }

    /// <summary>
    /// Adds a QR-code string and three byte arrays to CongresBase. On the wire the five base
    /// members (DateDebut, DateFin, Id, Langue, Libelle) come first, followed by CleQRCode, KeyA,
    /// PrivateKeyB and PublicKeyB. The KnownType for ProductionCarte.Congres is repeated here so
    /// that a member typed CongresWithKeys can also carry that subtype.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="CongresWithKeys", Namespace="http://schemas.datacontract.org/2004/07/Models")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(Models.ProductionCarte.Congres))]
    public class CongresWithKeys : Models.CongresBase
    {
        
        /// <summary>
        /// A string with no length or format check. A missing element leaves it null, distinct from
        /// an empty string.
        /// </summary>
        private string CleQRCodeField;
        
        /// <summary>
        /// The byte-array getters return the stored array itself, not a copy. A caller that writes
        /// into the returned array changes this object's data, so copy it first when an independent
        /// buffer is needed. DataContractSerializer writes byte arrays as base64 text.
        /// </summary>
        private byte[] KeyAField;
        
        /// <summary>
        /// As a DataMember, PrivateKeyB is included in every serialized CongresWithKeys or Congres,
        /// alongside PublicKeyB and KeyA.
        /// </summary>
        private byte[] PrivateKeyBField;
        
        private byte[] PublicKeyBField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CleQRCode
        {
            get
            {
                return this.CleQRCodeField;
            }
            set
            {
                this.CleQRCodeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] KeyA
        {
            get
            {
                return this.KeyAField;
            }
            set
            {
                this.KeyAField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] PrivateKeyB
        {
            get
            {
                return this.PrivateKeyBField;
            }
            set
            {
                this.PrivateKeyBField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] PublicKeyB
        {
            get
            {
                return this.PublicKeyBField;
            }
            set
            {
                this.PublicKeyBField = value;
            }
        }
    }

    /// <summary>
    /// The KnownType for ProductionCarte.Service lets a ServiceBase-typed member carry that
    /// subtype. The subtype adds AspectCarteId, FiltreEtTriLibelle, Mode, ModeLibelle and
    /// OrdreInverse, which are serialized after the seven members declared here.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ServiceBase", Namespace="http://schemas.datacontract.org/2004/07/Models")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(Models.ProductionCarte.Service))]
    public class ServiceBase
    {
        
        /// <summary>
        /// Nullable Guid, so "no aspect" (null) differs from Guid.Empty. Service adds a separate
        /// AspectCarteId, and nothing here keeps the two in step.
        /// </summary>
        private System.Nullable<System.Guid> AspectIdField;
        
        /// <summary>
        /// Null when the element is absent or sent as nil, which differs from an empty array. Code
        /// that iterates Categories must handle both cases. The getter returns the stored array, so
        /// edits to it change this service.
        /// </summary>
        private Categorie[] CategoriesField;
        
        /// <summary>
        /// DateHeureAcces, DateHeureDebut and DateHeureFin are independent. No code orders them or
        /// checks that the access time falls between the start and the end.
        /// </summary>
        private System.DateTime DateHeureAccesField;
        
        private System.DateTime DateHeureDebutField;
        
        private System.DateTime DateHeureFinField;
        
        private System.Guid IdField;
        
        private string LibelleField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> AspectId
        {
            get
            {
                return this.AspectIdField;
            }
            set
            {
                this.AspectIdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Categorie[] Categories
        {
            get
            {
                return this.CategoriesField;
            }
            set
            {
                this.CategoriesField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateHeureAcces
        {
            get
            {
                return this.DateHeureAccesField;
            }
            set
            {
                this.DateHeureAccesField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateHeureDebut
        {
            get
            {
                return this.DateHeureDebutField;
            }
            set
            {
                this.DateHeureDebutField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateHeureFin
        {
            get
            {
                return this.DateHeureFinField;
            }
            set
            {
                this.DateHeureFinField = value;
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
    }

    /// <summary>
    /// Numero is a non-nullable int, so a missing element reads as 0 and cannot be told apart from
    /// a real category 0. Nothing here enforces that numbers are unique across a service's
    /// Categories array.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Categorie", Namespace="http://schemas.datacontract.org/2004/07/Models")]
    public class Categorie
    {
        
        /// <summary>
        /// The getter returns the stored array rather than a copy. No image format or size is
        /// recorded or checked here.
        /// </summary>
        private byte[] ImageField;
        
        private string LibelleField;
        
        private string MessageField;
        
        /// <summary>
        /// Libelle and Message are separate strings, and either may be null independently of
        /// Numero.
        /// </summary>
        private int NumeroField;
        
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
        public string Message
        {
            get
            {
                return this.MessageField;
            }
            set
            {
                this.MessageField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Numero
        {
            get
            {
                return this.NumeroField;
            }
            set
            {
                this.NumeroField = value;
            }
        }
    }
}
