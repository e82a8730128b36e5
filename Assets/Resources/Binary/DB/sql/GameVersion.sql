-- The version database ("GameVersion"), as SQL text; the build makes GameVersion.bytes from it.
-- AssetBundle: the one version number every downloaded bundle is cached under.
CREATE TABLE AssetBundle (TotalVersion INTEGER);
INSERT INTO AssetBundle VALUES (1);
