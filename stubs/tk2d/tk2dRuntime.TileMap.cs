// Stand-in for 2D Toolkit's tk2dRuntime.TileMap namespace, which DTileMap.cs imports and uses nothing from (tk2d).
namespace tk2dRuntime.TileMap {
}
