using AccesCarte;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace AccesImpDoc.Models
{
    /// <summary>
    /// Type ou classe InfoCarte
    /// </summary>
    public class InfoCarte
    {
        /// <summary>
        /// Fonction GetvaleursCarte
        /// </summary>
        public Dictionary<string, object?> GetvaleursCarte(Dictionary<Guid, byte[]>? imagesPictos)
        {
            // Keys are the names the badge layout looks up. Photo and Picto entries are added
            // below only when their data is present, so a layout must cope with those keys being
            // absent.
            var dict = new Dictionary<string, object?>()
            {
                { "Titre", Data.Titre },
                { "Nom", Data.Nom },
                { "Prenom", Data.Prenom },
                { "Ville", Data.Ville },
                { "Pays", NomPays },
                { "Matricule", Data.Matricule },
                { "Categorie", LibelleCategorie },
                { "Societe", Data.Societe },
                { "Fonction", Fonction },
                { "SousCategorie", SousCategorie },
                { "CodeForfait", CodeForfait },
                { "LibelleForfait", LibelleForfait },
                { "LibelleImpressionForfait", LibelleImpressionForfait },
                { "Champ1", DateTime.TryParse(Champ1, out DateTime date1) ? date1 : Champ1 },
                { "Champ2", DateTime.TryParse(Champ2, out DateTime date2) ? date2 : Champ2 },
                { "Stand", Stand },
                { "DateDebutVal", Data.DateDebutValidite },
                { "DateFinVal", Data.DateFinValidite },
                { "VCard", VCard },
                { "Province", Province },
                { "CodeABarresAvecDroits", Barcode },
            };
            // Photo is decoded only when bytes are present. Bytes that are not a readable image
            // make Image.FromStream throw, and no dictionary is returned.
            if (Photo != null)
            {
                // GDI+ needs the source stream to stay open for as long as the Image is used, so
                // the stream is handed over with the image rather than disposed here.
                MemoryStream memory = new MemoryStream();
                memory.Write(Photo, 0, Photo.Length);
                // The stream must be rewound after writing, or decoding would start at the end and
                // find no data.
                memory.Position = 0;
                dict.Add("Photo", Image.FromStream(memory));
            }
            // Pictos are added only when both the ids and the image table are supplied and at
            // least one id exists.
            if (imagesPictos != null && Pictos != null && Pictos.Length > 0)
            {
                // At most ten pictos fill Picto1 to Picto10; ids past the tenth are ignored. With
                // three ids, only Picto1, Picto2 and Picto3 are added.
                for (int index = 0; index < 10; index++)
                {
                    if (Pictos.Length > index)
                    {
                        Guid picto = Pictos[index];
                        // Every id in Pictos within the first ten must be a key of imagesPictos.
                        // For an unknown id the lookup yields a null array, and the Length read
                        // below then throws.
                        byte[] pictoBytes = imagesPictos.FirstOrDefault(c => c.Key == picto).Value;
                        MemoryStream memory = new MemoryStream();
                        memory.Write(pictoBytes, 0, pictoBytes.Length);
                        memory.Position = 0;
                        // The key is numbered from one, so index 0 becomes Picto1. Add throws on a
                        // duplicate key, and none of these names appear in the initializer.
                        dict.Add($"Picto{index + 1}", Image.FromStream(memory));
                    }
                }
            }
            // The returned images own open streams, so the caller is responsible for the image
            // lifetimes.
            return dict;
        }

        /// <summary>
        /// Champ ou propriété CarteId
        /// </summary>
        public Guid? CarteId { get; set; }
        /// <summary>
        /// Champ ou propriété CongressisteId
        /// </summary>
        public Guid CongressisteId { get; set; }
        /// <summary>
        /// Champ ou propriété Data
        /// </summary>
        public required BrideRoCardData Data { get; set; }
        /// <summary>
        /// Champ ou propriété AspectId
        /// </summary>
        public Guid AspectId { get; set; }
        /// <summary>
        /// Champ ou propriété NomPays
        /// </summary>
        public string? NomPays { get; set; }
        /// <summary>
        /// Champ ou propriété Province
        /// </summary>
        public string? Province { get; set; }
        /// <summary>
        /// Champ ou propriété LibelleCategorie
        /// </summary>
        public string? LibelleCategorie { get; set; }
        /// <summary>
        /// Champ ou propriété Fonction
        /// </summary>
        public string? Fonction { get; set; }
        /// <summary>
        /// Champ ou propriété SousCategorie
        /// </summary>
        public string? SousCategorie { get; set; }
        /// <summary>
        /// Champ ou propriété CodeForfait
        /// </summary>
        public string? CodeForfait { get; set; }
        /// <summary>
        /// Champ ou propriété LibelleForfait
        /// </summary>
        public string? LibelleForfait { get; set; }
        /// <summary>
        /// Champ ou propriété LibelleImpressionForfait
        /// </summary>
        public string? LibelleImpressionForfait { get; set; }
        /// <summary>
        /// Champ ou propriété Champ1
        /// </summary>
        public string? Champ1 { get; set; }
        /// <summary>
        /// Champ ou propriété Champ2
        /// </summary>
        public string? Champ2 { get; set; }
        /// <summary>
        /// Champ ou propriété Stand
        /// </summary>
        public string? Stand { get; set; }
        /// <summary>
        /// Champ ou propriété NumServicesAutorises
        /// </summary>
        public int[]? NumServicesAutorises { get; set; }

        /// <summary>
        /// Champ ou propriété Photo
        /// </summary>
        public byte[]? Photo { get; set; }
        /// <summary>
        /// Champ ou propriété Pictos
        /// </summary>
        public Guid[]? Pictos { get; set; }
        /// <summary>
        /// Champ ou propriété TypeCarteCategorie
        /// </summary>
        public TypeCarte TypeCarteCategorie { get; set; }
        /// <summary>
        /// Champ ou propriété DocAImprimer
        /// </summary>
        public bool DocAImprimer { get; set; }
        /// <summary>
        /// Champ ou propriété VCard
        /// </summary>
        public string? VCard { get; set; }
        /// <summary>
        /// Champ ou propriété Barcode
        /// </summary>
        public string? Barcode { get; set; }
        /// <summary>
        /// Champ ou propriété DocumentsImpressionDirect
        /// </summary>
        public DocumentImpressionDirect[]? DocumentsImpressionDirect { get; set; }
    }
}
