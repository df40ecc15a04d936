using System;

namespace AccesImpDoc.Models
{
    ///<summary>
    ///  Classe pour récupérer les informations du congressiste
    ///</summary>
    [Serializable]
    public class InfosCongressiste
    {
        /// <summary>
        /// Champ ou propriété Matricule
        /// </summary>
        public required string Matricule { get; set; }
        /// <summary>
        /// Champ ou propriété Titre
        /// </summary>
        public string? Titre { get; set; }
        /// <summary>
        /// Champ ou propriété Nom
        /// </summary>
        public required string Nom { get; set; }
        /// <summary>
        /// Champ ou propriété Prenom
        /// </summary>
        public string? Prenom { get; set; }
        /// <summary>
        /// Champ ou propriété Langue
        /// </summary>
        public string? Langue { get; set; }
        /// <summary>
        /// Champ ou propriété Societe
        /// </summary>
        public string? Societe { get; set; }
    }

}
