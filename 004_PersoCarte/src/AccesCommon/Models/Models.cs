/*
 * Defines the room, terminal and terminal-action records that are exchanged as data contracts.
 * Each type stores one private field per property and has no logic, so any validation is up to the
 * code that fills or reads it. The DataContract names and namespace, together with the DataMember
 * property names, fix the serialized shape that the other side of the exchange reads. Renaming a
 * property or contract changes that shape even when the C# still compiles. Salle is also embedded
 * in Models.ProductionCarte.Informations, so changing it affects that graph too.
 */
namespace AccesCommon.Models
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these accessors rather than into them. No
    /// DataMember sets Order or IsRequired. Members are therefore written alphabetically (Capacite,
    /// Id, Libelle, Localisation, SeuilAlerte), and a missing element leaves its field at the
    /// default: Capacite 0, Id Guid.Empty, strings null.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Salle", Namespace="http://schemas.datacontract.org/2004/07/AccesCommon.Models")]
    public class Salle
    {
        
        /// <summary>
        /// Nothing bounds the capacity, so zero or a negative count is stored exactly as received.
        /// </summary>
        private int CapaciteField;
        
        private System.Guid IdField;
        
        private string LibelleField;
        
        private string LocalisationField;
        
        /// <summary>
        /// Nullable so that "no threshold" (null) can be told apart from a threshold of 0. No code
        /// here compares it with Capacite, so a threshold above capacity is accepted.
        /// </summary>
        private System.Nullable<int> SeuilAlerteField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Capacite
        {
            get
            {
                return this.CapaciteField;
            }
            set
            {
                this.CapaciteField = value;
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
        public string Localisation
        {
            get
            {
                return this.LocalisationField;
            }
            set
            {
                this.LocalisationField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> SeuilAlerte
        {
            get
            {
                return this.SeuilAlerteField;
            }
            set
            {
                this.SeuilAlerteField = value;
            }
        }
    }

    /// <summary>
    /// Only three members, written in the order Id, Libelle, Salle. An absent Id reads as
    /// Guid.Empty, which is indistinguishable from a sender that really sent an empty Guid.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Terminal", Namespace="http://schemas.datacontract.org/2004/07/AccesCommon.Models")]
    public class Terminal
    {
        
        private System.Guid IdField;
        
        private string LibelleField;
        
        /// <summary>
        /// Salle here is a string, not the AccesCommon.Models.Salle contract above. Pairing a
        /// terminal with a room object therefore needs a lookup on this text, and nothing here
        /// guarantees that such a room exists.
        /// </summary>
        private string SalleField;
        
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
        public string Salle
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
    }

    /// <summary>
    /// Both enum members are nullable, so an action record can arrive with neither an action nor a
    /// state. Readers should test HasValue before reading Value, because Value throws
    /// InvalidOperationException when the member is null.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="TerminalAction", Namespace="http://schemas.datacontract.org/2004/07/AccesCommon.Models")]
    public class TerminalAction
    {
        
        /// <summary>
        /// Inside this class the name ActionTerminal means both the enum type and the property. C#
        /// settles which one is meant from the context, so a name clash is not an error here.
        /// </summary>
        private System.Nullable<ActionTerminal> ActionTerminalField;
        
        /// <summary>
        /// Kept separate from ActionTerminal. Nothing ties a given state to a given action, and
        /// either can be set without the other.
        /// </summary>
        private System.Nullable<EtatActionTerminal> EtatActionTerminalField;
        
        private System.Guid IdField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<ActionTerminal> ActionTerminal
        {
            get
            {
                return this.ActionTerminalField;
            }
            set
            {
                this.ActionTerminalField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<EtatActionTerminal> EtatActionTerminal
        {
            get
            {
                return this.EtatActionTerminalField;
            }
            set
            {
                this.EtatActionTerminalField = value;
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
    }
}
