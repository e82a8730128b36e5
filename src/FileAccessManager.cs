/*
 * Copies a text asset from Resources to a .bytes file under Application.persistentDataPath and
 * returns the file's path, so System.IO can read it. GetFileAccessPath always rewrites the copy.
 * GetFileAccessPath_DontOverWrite writes into a Test subfolder and reuses a copy that already
 * exists there.
 */
using UnityEngine;
using System.IO;//for read write


public class FileAccessManager {
	
    public FileAccessManager()
    {
    	
    }
	
	public static string GetFileAccessPath(string strAssetFilePath)
	{
		string strFilePath = _CopyToPersistentDataPath_TextAssets(strAssetFilePath,true);
		return strFilePath;
	}
	
    //string strAssetFilePath -> Resources Folder
	//리소스 파일을, 지정된 외부경로에 카피한다.
	private static string _CopyToPersistentDataPath_TextAssets(string strTargetTextAsset, bool bOverWrite)
	{
        string strFilePath = string.Empty;
		if(bOverWrite)
		{
          	// Example: asset "alarm/x" maps to "{persistentDataPath}/alarm/x.bytes".
          	strFilePath = string.Format("{0}/{1}.bytes",
		                                     Application.persistentDataPath, strTargetTextAsset);
		}
		else
		{
			//characters//chara_eyepore_00
			//alarm_store_chracterlevelup
			//alarm
			string strTest = "Test";//A/B/C/D.bytes
			string fileName = Path.GetFileName(strTargetTextAsset);//alarm_store_chracterlevelup
			string directoryName = Path.GetDirectoryName(strTargetTextAsset);//alarm


			// Example: "alarm/x" splits into directory "alarm" and file "x", giving
			// "{persistentDataPath}/alarm/Test/x.bytes".
			strFilePath = string.Format("{0}/{1}/{2}/{3}.bytes",
			                            Application.persistentDataPath, directoryName,strTest, fileName);

		}

		// In overwrite mode an existing copy is deleted so fresh bytes get written; otherwise the
		// existing file's path is returned without loading the asset.
		if (File.Exists(strFilePath) == true)
        {
			if(bOverWrite)
			{
				File.Delete(strFilePath);//overwrite를 위한 기존파일 삭제.
			}
			else
			{
				return strFilePath;
			}
        }

        TextAsset txt = Resources.Load(strTargetTextAsset) as TextAsset;
		string strDirectoryPath = Path.GetDirectoryName(strFilePath);
		// The nested target folder may not exist yet; CreateDirectory also makes any missing
		// parent folders.
		if(Directory.Exists(strDirectoryPath) == false)//Test폴더 없는경우, Test폴더 만들자..
		{
				Directory.CreateDirectory(strDirectoryPath);
		}
		// The asset must load as a TextAsset for its bytes to be available here.
		File.WriteAllBytes(strFilePath, txt.bytes);
		
		return strFilePath;
	}
	
	public static string GetFileAccessPath_DontOverWrite(string strAssetFilePath)
	{
		string strFilePath = _CopyToPersistentDataPath_TextAssets(strAssetFilePath,false);
		return strFilePath;
	}
	
}
