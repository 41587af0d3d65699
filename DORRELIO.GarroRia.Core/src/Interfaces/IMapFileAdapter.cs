/*
 * Declares loading a map file, saving it in place, and saving it to a given path.
 */
namespace DORRELIO.GarroRia.Core.Interfaces {
    /// <summary>
    /// Map file adapter interface.
    /// </summary>
    public interface IMapFileAdapter {
        void Load();
        void Save();
        void SaveAs(string pathToMapFile);
    }
}
