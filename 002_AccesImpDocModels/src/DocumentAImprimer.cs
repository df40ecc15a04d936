namespace AccesImpDoc.Models
{
    /// <summary>
    /// Type ou classe DocumentAImprimer
    /// </summary>
    public class DocumentAImprimer
    {
        /// <summary>
        /// Champ ou propriété FileName
        /// </summary>
        public required string FileName { get; set; }
        /// <summary>
        /// Champ ou propriété Extension
        /// </summary>
        public required string Extension { get; set; }
        /// <summary>
        /// Champ ou propriété Fichier
        /// </summary>
        public required byte[] Fichier { get; set; }
        /// <summary>
        /// Champ ou propriété NbExemplaires
        /// </summary>
        public int NbExemplaires { get; set; }

        /// <summary>
        /// Fonction ToString
        /// </summary>
        public override string ToString()
        {
            // Interpolating the byte array prints its type name, not its contents or length, and
            // FileName is left out of the text.
            return $"Extension: {Extension}, Fichier: {Fichier}, NbExemplaires: {NbExemplaires}";
        }
    }
}
