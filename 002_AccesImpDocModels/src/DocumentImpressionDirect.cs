using System;

namespace AccesImpDoc.Models
{
    /// <summary>
    /// Type ou classe DocumentImpressionDirect
    /// </summary>
    public class DocumentImpressionDirect
    {
        /// <summary>
        /// Champ ou propriété Type
        /// </summary>
        public required string Type { get; set; }
        /// <summary>
        /// Champ ou propriété Extension
        /// </summary>
        public required string Extension { get; set; }
        /// <summary>
        /// Champ ou propriété NbExemplaires
        /// </summary>
        public int NbExemplaires { get; set; }
        /// <summary>
        /// Champ ou propriété Fichier
        /// </summary>
        public required byte[] Fichier { get; set; }
    }
}
