/*
 * Holds the decoded contents of a card — holder identity, validity period, category, object
 * states, authorised services and consumption counters — as plain settable properties. Equality
 * compares field by field, treats the authorised-service list as order-free, and leaves out the
 * two Congressiste dates. The hash code folds the same fields in the same way, so the two stay
 * consistent. ToString writes every field, including the derived start date, on one line for
 * logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AccesCarte
{
    /// <summary>
    /// Default construction gives VersionMapping 3 and eight false object states; every other field
    /// starts at its type default.
    /// </summary>
    [Serializable]
    public class BrideRoCardData: IEquatable<BrideRoCardData?>
    {
        public string? Titre { get; set; }
        public string? Nom { get; set; }
        public string? Prenom { get; set; }
        public string? Societe { get; set; }
        public string? Ville { get; set; }
        public string? Pays { get; set; }
        public string? Langue { get; set; }
        public string? StandExposant { get; set; }
        /// <summary>
        /// Counted in equality and hashing, so data decoded under a different mapping value never
        /// equals data built here with the default.
        /// </summary>
        public int VersionMapping { get; set; }
        public string? Matricule { get; set; }
        public int NombreInvitation { get; set; }
        public DateTime DateFinValidite { get; set; }
        /// <summary>
        /// Number of days the card is valid, counted back from DateFinValidite inclusive; 0 means
        /// no start date is derived.
        /// </summary>
        public int DureeValidite { get; set; }
        /// <summary>
        /// Derived, not stored: with DateFinValidite at day D and DureeValidite 3, AddDays(-2)
        /// gives day D−2, covering days D−2, D−1 and D. It is null when the duration is 0, and it
        /// is left out of equality and hashing because it follows from the two fields it uses.
        /// </summary>
        public DateTime? DateDebutValidite
        {
            get
            {
                if (DureeValidite != 0)
                {
                    return DateFinValidite.AddDays(1 - DureeValidite);
                }
                return null;
            }
        }
        /// <summary>
        /// These two dates are ignored by both Equals and GetHashCode, so cards differing only here
        /// compare equal.
        /// </summary>
        public DateTime? DateDebutCongressiste { get; set; }
        public DateTime? DateFinCongressiste { get; set; }
        public byte Categorie { get; set; }
        /// <summary>
        /// Compared and hashed position by position, unlike ServiceAutorises.
        /// </summary>
        public bool[] EtatObjets { get; set; }
        /// <summary>
        /// Compared and hashed regardless of order.
        /// </summary>
        public List<int> ServiceAutorises = new List<int>();
        /// <summary>
        /// Null and a value are never equal; two values compare by DateTime equality, which looks
        /// at ticks only.
        /// </summary>
        public DateTime? DateHeureDerniereConsommationRestaurant { get; set; }
        public int CompteurConsomation { get; set; }
        public bool Testeur { get; set; }

        /// <summary>
        /// Eight object states are allocated here, so EtatObjets is non-null unless replaced.
        /// </summary>
        public BrideRoCardData()
        {
            VersionMapping = 3;
            EtatObjets = new bool[8];
        }

        #region IEquatable<BrideRoCardData?>

        /// <summary>
        /// Starts at 17 and, for each field in a fixed order, multiplies by 23 and adds that
        /// field's hash; null strings and an empty nullable date add 0. String hashes on this
        /// runtime differ between process runs, so the result must not be stored or sent elsewhere.
        /// </summary>
        public override int GetHashCode()
        {
            int hc = 17;
            hc = hc * 23 + (this.Titre != null ? this.Titre.GetHashCode() : 0);
            hc = hc * 23 + (this.Nom != null ? this.Nom.GetHashCode() : 0);
            hc = hc * 23 + (this.Prenom != null ? this.Prenom.GetHashCode() : 0);
            hc = hc * 23 + (this.Societe != null ? this.Societe.GetHashCode() : 0);
            hc = hc * 23 + (this.Ville != null ? this.Ville.GetHashCode() : 0);
            hc = hc * 23 + (this.Pays != null ? this.Pays.GetHashCode() : 0);
            hc = hc * 23 + (this.Langue != null ? this.Langue.GetHashCode() : 0);
            hc = hc * 23 + (this.StandExposant != null ? this.StandExposant.GetHashCode() : 0);
            hc = hc * 23 + this.VersionMapping.GetHashCode();
            hc = hc * 23 + (this.Matricule != null ? this.Matricule.GetHashCode() : 0);
            hc = hc * 23 + this.NombreInvitation.GetHashCode();
            hc = hc * 23 + this.DateFinValidite.GetHashCode();
            hc = hc * 23 + this.DureeValidite.GetHashCode();
            hc = hc * 23 + this.Categorie.GetHashCode();

            // Sorting first makes the hash order-free: {5, 2} and {2, 5} both add 2 and then 5. A
            // null list only multiplies by 23, while an empty list changes nothing, so the two
            // hash differently.
            if (ServiceAutorises != null)
            {
                ServiceAutorises.OrderBy(o => o).ToList().ForEach(f => hc = hc * 23 + f.GetHashCode());
            }
            else
            {
                hc = hc * 23;
            }
            // Object states are folded in their stored order, so swapping two entries changes the
            // hash.
            if (this.EtatObjets != null)
            {
                this.EtatObjets.ToList().ForEach(f => hc = hc * 23 + f.GetHashCode());
            }
            else
            {
                hc = hc * 23;
            }

            // A present value contributes its DateTime hash; an absent one contributes 0.
            hc = hc * 23 + (this.DateHeureDerniereConsommationRestaurant.HasValue ? this.DateHeureDerniereConsommationRestaurant.GetHashCode() : 0);
            hc = hc * 23 + this.CompteurConsomation.GetHashCode();
            hc = hc * 23 + this.Testeur.GetHashCode();

            return hc;
        }

        /// <summary>
        /// Any object that is not a BrideRoCardData, including null, gives false; otherwise the
        /// typed Equals decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            var objToCompare = obj as BrideRoCardData;

            if (objToCompare == null)
            {
                return false;
            }

            return Equals(objToCompare);
        }

        public bool Equals(BrideRoCardData? other)
        {
            // Null is never equal, and the same instance is equal without any field being
            // compared.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Service lists are compared after sorting, but duplicates still count: {1, 1, 2}
            // differs from {1, 2} because the sorted sequences differ in length. Object states
            // must match in the same order, and the && chain stops at the first difference.
            return Object.Equals(this.Titre, other.Titre) &&
                        Object.Equals(this.Nom, other.Nom) &&
                        Object.Equals(this.Prenom, other.Prenom) &&
                        Object.Equals(this.Societe, other.Societe) &&
                        Object.Equals(this.Ville, other.Ville) &&
                        Object.Equals(this.Pays, other.Pays) &&
                        Object.Equals(this.Langue, other.Langue) &&
                        Object.Equals(this.StandExposant, other.StandExposant) &&
                        this.VersionMapping == other.VersionMapping &&
                        Object.Equals(this.Matricule, other.Matricule) &&
                        this.NombreInvitation == other.NombreInvitation &&
                        Object.Equals(this.DateFinValidite, other.DateFinValidite) &&
                        Object.Equals(this.DureeValidite, other.DureeValidite) &&
                        Object.Equals(this.Categorie, other.Categorie) &&
                        this.ServiceAutorises.OrderBy(o => o).SequenceEqual(other.ServiceAutorises.OrderBy(o => o)) &&
                        this.EtatObjets.SequenceEqual(other.EtatObjets) &&
                        this.DateHeureDerniereConsommationRestaurant.Equals(other.DateHeureDerniereConsommationRestaurant) &&
                        this.CompteurConsomation == other.CompteurConsomation &&
                        this.Testeur == other.Testeur;
        }

        /// <summary>
        /// Output order does not follow argument order: VersionMapping, argument 8, is printed
        /// first, and DateDebutValidite is included even though equality ignores it. Services are
        /// listed in stored order, not sorted.
        /// </summary>
        public override string ToString()
        {
            return string.Format("VersionMapping: {8}, Titre: {0}, Nom: {1}, Prenom: {2}, Societe: {3}, Ville: {4}, Pays: {5}, Langue: {6}, StandExposant: {7}, Matricule: {9}, NombreInvitation: {10}, DateFinValidite: {11}, DureeValidite: {12}, DateDebutValidite: {13}, Categorie: {14}, ServiceAutorises: {15}, EtatObjets: {16}, DateHeureDerniereConsommationRestaurant: {17}, CompteurConsomation: {18}, Testeur: {19}", Titre,
                                                                                                                                                                                                                                    Nom,
                                                                                                                                                                                                                                    Prenom,
                                                                                                                                                                                                                                    Societe,
                                                                                                                                                                                                                                    Ville,
                                                                                                                                                                                                                                    Pays,
                                                                                                                                                                                                                                    Langue,
                                                                                                                                                                                                                                    StandExposant,
                                                                                                                                                                                                                                    VersionMapping,
                                                                                                                                                                                                                                    Matricule,
                                                                                                                                                                                                                                    NombreInvitation,
                                                                                                                                                                                                                                    DateFinValidite,
                                                                                                                                                                                                                                    DureeValidite,
                                                                                                                                                                                                                                    DateDebutValidite,
                                                                                                                                                                                                                                    Categorie,
                                                                                                                                                                                                                                    string.Join(", ", ServiceAutorises.Select(s => s.ToString())),
                                                                                                                                                                                                                                    string.Join(", ", EtatObjets.Select(s => s.ToString())),
                                                                                                                                                                                                                                    DateHeureDerniereConsommationRestaurant,
                                                                                                                                                                                                                                    CompteurConsomation,
                                                                                                                                                                                                                                    Testeur);
        }

        #endregion
    }
}
