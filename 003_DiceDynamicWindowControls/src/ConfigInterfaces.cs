using Dice.DynamicWindow.Data;
using System.Xml.Linq;

namespace Dice.DynamicWindow.Controls
{
    /// <summary>
    /// Elément conteneur des contrôles de configuration
    /// </summary>
    public interface IConfigContainer
    {
        /// <summary>
        /// Données d'aspect
        /// </summary>
        DynamicAspectData Aspect { get; }

        /// <summary>
        /// Récupération du container conteneur les DynamicUserControl
        /// </summary>
        /// <returns></returns>
        System.Windows.Controls.Panel GetControlContainer();

        /// <summary>
        /// Récupération de la configuration associée à ce container
        /// </summary>
        /// <returns></returns>
        XElement GetConfig();

        /// <summary>
        /// Récupération du xpath racine
        /// </summary>
        /// <returns></returns>
        string GetPath();

        /// <summary>
        /// Contenu modifié
        /// </summary>
        /// <param name="configControl"></param>
        void ContentModified(IConfigControl configControl);

        /// <summary>
        /// Récupération d'un contrôle de configuration
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IConfigControl FindConfigControl(string name);
    }

    /// <summary>
    /// Contrôles de configuration
    /// </summary>
    public interface IConfigControl
    {
        /// <summary>
        /// Récupère le conteneur associé
        /// </summary>
        IConfigContainer ConfigContainer { get; }

        /// <summary>
        /// Chargement de la configuration associée à ce contrôle
        /// </summary>
        void LoadConfigData();

        /// <summary>
        /// Affiche le panneau de configuration de ce contrôle
        /// </summary>
        void ShowConfig();

        /// <summary>
        /// Affiche le contrôle en mode design (entouré d'un cadre)
        /// </summary>
        void DesignSelect();

        /// <summary>
        /// Affiche le contrôle en mode normal
        /// </summary>
        void DesignUnselect();
    }
}
