-- The bundle list database ("AssetBundleList"), as SQL text; the build makes AssetBundleList.bytes
-- from it. FileList: the bundles to download (Path without .unity3d, Type the main asset's type,
-- Size in bytes). The game's assets all sit under Resources here, so the list is empty.
CREATE TABLE FileList (Path TEXT, Type TEXT, Size INTEGER);
