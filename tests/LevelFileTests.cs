/*
 * Round-trips level files without a scene: a LevelGenerator saves a normal and an endless level
 * into a temporary assets folder, and a LevelLoader reads both back by name. Runtime.AssetsFolder
 * points at the temporary folder around the save and load calls and is restored before the layers
 * and next-level lookups are checked.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// A level designer's files, with no scene: LevelGenerator writes them, LevelLoader reads them back.
public class LevelFileTests
{
    [Fact]
    public void SavedNormalAndEndlessLevelsReadBackIntoTheSameLayers()
    {
        string assets = Path.Combine(Path.GetTempPath(), "levels-" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(assets, "Resources", "Levels"));
        // The usual folder is kept and put back before any assertion runs, so a failing check
        // still leaves later tests on it.
        string shipped = Runtime.AssetsFolder;
        Runtime.AssetsFolder = assets;

        LevelGenerator generator = new GameObject("Generator").AddComponent<LevelGenerator>();
        generator.layersInstantiated = new List<int> { 3, 1, 2 };
        generator.endlessList = new[] { new LayerStruct { layers = new List<int> { 1, 2 } }, new LayerStruct { layers = new List<int> { 4 } } };
        generator.Save("normal");
        generator.SaveEndless("endless");

        LevelLoader loader = new GameObject("Loader").AddComponent<LevelLoader>();
        LevelData normal = loader.GetLevelDataFromString("normal");
        LevelData endless = loader.GetLevelDataFromString("endless");
        Runtime.AssetsFolder = shipped;

        Assert.Equal("normal", normal.name);
        Assert.Equal(new List<int> { 3, 1, 2 }, normal.layers);
        // Each expected value is the saved layer less one: layers 3, 1, 2 give 2, 0, 1, and index
        // 3, past the three layers, gives -1.
        Assert.Equal(new[] { 2, 0, 1, -1 }, new[] { normal.GetNextLevel(0), normal.GetNextLevel(1), normal.GetNextLevel(2), normal.GetNextLevel(3) });
        Assert.Equal(2, endless.endlessLayers.Length);
        Assert.Equal(new List<int> { 1, 2 }, endless.endlessLayers[0].layers);
        Assert.Equal(new List<int> { 4 }, endless.endlessLayers[1].layers);
        // The expected 3 equals the last set's only layer, 4, less one.
        Assert.Equal(3, endless.GetNextLevel(50));
    }
}
