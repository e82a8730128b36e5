/*
 * Shows a loading view and tracks a two-stage resource install on Android. Stage one copies a
 * packaged archive to persistent storage through a Java helper class, and stage two unpacks it on
 * a worker thread. mUnzipState is the shared status: 3 while copying, 2 while unpacking, 1 when
 * done, and negative on failure. startLoad must run first, because it creates the Java class
 * object and turns on polling. Next, startUnZip starts the worker, which writes the progress and
 * state that Update reads on the main thread to drive the label, the slider and the finish
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System;

using ICSharpCode.SharpZipLib.Zip;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;
using SharpCompress.Common.SevenZip;
public class UnZipAndroid : MonoBehaviour
{
    private float Percent = 0;
    /// <summary>
    /// Progress as a fraction, where 1 means complete. In state 3 each read polls the Java helper's
    /// GetPercent and caches that result. In any other state it returns the last value the
    /// unpacking code stored, so jc must be set before state 3 is read.
    /// </summary>
    public float mStaPercent
    {
        get
        {
            if (mUnzipState == 3)
            {
                float p = jc.CallStatic<float>("GetPercent");
                Percent = p;
            }
            return Percent;
        }
        set
        {
            Percent = value;
        }
    }


    /// <summary>
    /// Callback type for mOnUnzipFinished, which Update invokes once when mUnzipState reaches 1.
    /// </summary>
    public delegate void VoidCall();
    /// <summary>
    /// Gates Update. startLoad sets it, and it is cleared once the state reaches 1 or goes
    /// negative, so later frames skip all UI work.
    /// </summary>
    private bool mIsPreUnzip;
    public VoidCall mOnUnzipFinished;

    public GameObject UnZipView;
    public UILabel text;
    public UISlider mSlider;
    /// <summary>
    /// 3 while copying, 2 while unpacking, 1 on success, -1 on an exception, and -2 when the zip is
    /// missing or has no file bytes.
    /// </summary>
    private int mUnzipState;
    public GameObject jiankangsp;



    /// <summary>
    /// Cached because the worker thread builds paths from this field instead of reading
    /// Application.
    /// </summary>
    string persistentDataPath;
	// Use this for initialization
	void Start ()
	{
        persistentDataPath = Application.persistentDataPath;
	}

    /// <summary>
    /// Adds up uncompressed entry sizes for file entries whose directory part is non-empty and
    /// contains directoryPath as a substring. It returns as soon as the total is positive, so the
    /// result is normally the size of the first matching non-empty file. For example, with matches
    /// of 500 and 300 bytes, it returns 500.
    /// </summary>
    public long GetUnzipFileSize(string zipPath, string directoryPath)
    {
        long size = 0;
        if (!string.IsNullOrEmpty(zipPath))
        {
            ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(zipPath));
            if (zipInputStream == null)
            {
                return 0;
            }
            ZipEntry theEntry;
            while ((theEntry = zipInputStream.GetNextEntry()) != null)
            {
                string directoryName = Path.GetDirectoryName(theEntry.Name);
                string fileName = Path.GetFileName(theEntry.Name);

                // Entries at the archive root have an empty directory name and are never counted,
                // even if directoryPath is empty.
                if (directoryName.Length > 0 && directoryName.Contains(directoryPath))
                {
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        size += theEntry.Size;
                    }

                    if (size > 0)
                    {
                        return size;
                    }
                }
            }
            zipInputStream.Close();
        }
        return size;
    }

    /// <summary>
    /// Extracts entries under dir into persistentDataPath, keeping each entry's relative path.
    /// Progress is measured against GetUnzipFileSize. Because of the break after the first file is
    /// written, extraction stops after one file, which matches the single-file size used as the
    /// denominator.
    /// </summary>
    private void GetZipFile(string zipFilePath, string dir)
    {
        byte[] data = new byte[2048];
        long cursize = 0;
        // State 3 makes the mStaPercent getter return the Java helper's value instead of the
        // fraction stored below.
        mUnzipState = 3;
        long strcount = GetUnzipFileSize(zipFilePath, dir);
        try
        {
        using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFilePath)))
        {
            ZipEntry theEntry;
            while ((theEntry = s.GetNextEntry()) != null)
            {
                string directoryName = Path.GetDirectoryName(theEntry.Name);
                string fileName = Path.GetFileName(theEntry.Name);

                if (directoryName.Length > 0 && directoryName.Contains(dir))
                {
                    Directory.CreateDirectory(persistentDataPath + "/" + directoryName);

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        using (FileStream streamWriter = File.Create(persistentDataPath + "/" + theEntry.Name))
                        {
                            while (true)
                            {
                                int readSize = s.Read(data, 0, data.Length);
                                if (readSize > 0)
                                {
                                    cursize += readSize;

                                    // For example, a 4096-byte file after one 2048-byte read gives
                                    // 0.5.
                                    mStaPercent = (float)cursize / (float)strcount;

                                    streamWriter.Write(data, 0, readSize);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        
                        break;
                    }
                }
            }
        }
            
        }
        catch (Exception e)
        {
            // Failure only sets -1; success never sets 1 here.
            mUnzipState = -1;
        }
    }

    /// <summary>
    /// Totals uncompressed sizes of every file entry, ignoring directory entries. This total is the
    /// denominator for zip progress. directoryPath is not used in the sum.
    /// </summary>
    private long GetDecompressedFileSize(string zipPath, string directoryPath)
    {
        long size = 0;
        if (!string.IsNullOrEmpty(zipPath))
        {
            ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(zipPath));
            if (zipInputStream == null)
            {
                return 0;
            }
            ZipEntry theEntry;
            while ((theEntry = zipInputStream.GetNextEntry()) != null)
            {
                string fileName = Path.GetFileName(theEntry.Name);
                if (!string.IsNullOrEmpty(fileName))
                {
                    size += theEntry.Size;
                }
            }

            zipInputStream.Close();
        }
        return size;
    }

    /// <summary>
    /// Sums the sizes of 7z entries that have a file name. The archive is opened only to read its
    /// entry table; extraction later opens the file again.
    /// </summary>
    private long GetDecompressed7zipFileSize(string zipPath, string directoryPath)
    {
        long size = 0;
        SevenZipArchive sevenZip = SevenZipArchive.Open(File.OpenRead(zipPath));

        List<SevenZipVolume> volumes = new List<SevenZipVolume>(sevenZip.Volumes);
        List<SevenZipArchiveEntry> entrys = new List<SevenZipArchiveEntry>(sevenZip.Entries);
        foreach (SevenZipArchiveEntry item in entrys)
        {
            string directoryName = Path.GetDirectoryName(item.Key);
            string fileName = Path.GetFileName(item.Key);
            if (fileName != string.Empty)
            {
                size += item.Size;
            }
        }
        return size;
    }


    /// <summary>  
    /// 7zip解压  
    /// </summary>  
    /// <param name="zipPath">压缩包路径</param>  
    /// <param name="directoryPath">解压缩到的目录路径</param>  
    void Un7zip(string zipPath, string directoryPath)
    {
        long size = GetDecompressed7zipFileSize(zipPath, directoryPath);
        // A minimum of 1 keeps the progress division from dividing by zero when every entry is
        // empty.
        if (size == 0)
        {
            size = 1;
        }
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }
        long cursize = 0;

        CLogger.Log("Un7zip 1111111111111111111  " + size);


        // 解压到指定目录下  

        using (Stream s = File.OpenRead(zipPath))       // 必须先open，再打开一个新的文件，所以用using
        {
            try
            {
                SevenZipArchive sevenZip1 = SevenZipArchive.Open(s);

                List<SevenZipVolume> volumes1 = new List<SevenZipVolume>(sevenZip1.Volumes);
                List<SevenZipArchiveEntry> entrys1 = new List<SevenZipArchiveEntry>(sevenZip1.Entries);

                foreach (SevenZipArchiveEntry item in entrys1)
                {
                    string directoryName = Path.GetDirectoryName(item.Key);
                    string fileName = Path.GetFileName(item.Key);



                    // Parent folders are created from each entry's own key, so file entries do not
                    // depend on separate directory entries being present in the 7z.
                    if (directoryName.Length > 0 && !Directory.Exists(directoryPath + "/" + directoryName))
                    {
                        Directory.CreateDirectory(directoryPath + "/" + directoryName);
                    }

                    if (fileName != string.Empty)
                    {
                        CLogger.Log("7size===>" + item.Size);
                        // Empty files are skipped, so no file is created on disk for a zero-length
                        // entry.
                        if (item.Size == 0)
                        {
                            continue;
                        }
                        string strpath = directoryPath + "/" + item.Key;
                        // An existing file is deleted first, so a rerun replaces earlier output.
                        if (File.Exists(strpath))
                        {
                            File.Delete(strpath);
                        }
                        using (FileStream streamWriter = File.Create(strpath))
                        {
                            using (Stream s1 = item.OpenEntryStream())
                            {
                                byte[] data = new byte[4096];//缓冲区大小
                                int readCount;
                                while ((readCount = s1.Read(data, 0, data.Length)) != 0)
                                {
                                    cursize += readCount;
                                    // cursize counts bytes across all entries, so the fraction
                                    // grows over the whole archive. For example, 6000 of 12000
                                    // bytes gives 0.5.
                                    mStaPercent = (float)cursize / (float)size;
                                    streamWriter.Write(data, 0, readCount);
                                }
                            }
                        }
                    }
                }
                mUnzipState = 1;
            }
            catch (Exception e)
            {
                mUnzipState = -1;

                CLogger.LogError("unzip error: e=" + e.ToString());
            }

        }

    }


    /// <summary>  
    /// 解压  
    /// </summary>  
    /// <param name="zipPath">压缩包路径</param>  
    /// <param name="directoryPath">解压缩到的目录路径</param>  
    private void Unzip(string zipPath, string directoryPath)
    {
        mUnzipState = 2;
        mStaPercent = 0;
        CLogger.Log("Unzip  000000000000000000");
        if (SevenZipArchive.IsSevenZipFile(zipPath))
        {
            Un7zip(zipPath, directoryPath);
            return;
        }


        if (!string.IsNullOrEmpty(zipPath))
        {
            CLogger.Log("000000000000000000");
            long size = GetDecompressedFileSize(zipPath, directoryPath);
            CLogger.Log("1111111111111111111111");
            ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(zipPath));
            // An archive holding only directories, or no entries, gives size 0 and ends with -2
            // before any output is written.
            if (zipInputStream == null || size == 0)
            {
                mUnzipState = -2;
                return;
            }


            byte[] data = new byte[2048];
            long cursize = 0;

            try
            {
                ZipEntry theEntry;
                while ((theEntry = zipInputStream.GetNextEntry()) != null)
                {
                    string fileName = Path.GetFileName(theEntry.Name);

                    // A file entry is written straight into directoryPath + name. Its folder must
                    // already exist, either from an earlier directory entry handled in the else
                    // branch or from the target root.
                    if (!string.IsNullOrEmpty(fileName))
                    {

                        string strpath = directoryPath + theEntry.Name;
                        if (File.Exists(strpath))
                        {
                            File.Delete(strpath);
                        }

                        FileStream fs = File.Create(strpath);



                        while (true)
                        {
                            int readSize = zipInputStream.Read(data, 0, data.Length);
                            if (readSize > 0)
                            {
                                cursize += readSize;

                                mStaPercent = (float)cursize / (float)size;
                                fs.Write(data, 0, readSize);
                            }
                            else
                            {
                                break;
                            }
                        }
                        fs.Close();
                    }
                    else
                    {
                        string strpath = directoryPath + theEntry.Name;

                        if (!Directory.Exists(strpath))
                        {
                            Directory.CreateDirectory(strpath);
                        }
                    }
                }
                // Only reached when every entry was written, and it is the signal Update uses to
                // close the view and call back.
                mUnzipState = 1;
            }
            catch (Exception e)
            {
                mUnzipState = -1;

                CLogger.LogError("unzip error: e=" + e.ToString());
            }

            // Closed after both the success and failure paths. An exception thrown before the try,
            // such as from the size pass, goes up to UnzipResource instead.
            zipInputStream.Close();
        }

    }

    /// <summary>
    /// Worker-thread entry. It unpacks the copied Unzip.zip into persistent storage and then
    /// deletes the archive whether unpacking succeeded or failed.
    /// </summary>
    private void UnzipResource()
    {
        mStaPercent = 0;
        CLogger.Log("资源读取成功!!");
        try
        {
            Unzip(persistentDataPath + "/Unzip.zip", persistentDataPath + "/");
        }
        catch (Exception e)
        {
            mUnzipState = -1;

            CLogger.LogError("unzip error: e=" + e.ToString());
        }
        File.Delete(persistentDataPath + "/Unzip.zip");
    }

    /// <summary>
    /// The data argument is not used. Each call starts a new thread, so calling it twice would
    /// unpack the same archive on two threads at once.
    /// </summary>
    public void startUnZip(string data)
    {
        CLogger.Log("startUnZip================>");
        ThreadStart threadStart = new ThreadStart(this.UnzipResource);
        Thread thread = new Thread(threadStart);
        thread.Start();
    }

    /// <summary>
    /// Runs every frame while mIsPreUnzip is true. It reads the progress once, so the label and
    /// slider show the same value, and truncates it to a whole percent. For example, 0.456 becomes
    /// 45.
    /// </summary>
    void Update()
    {
        if (!mIsPreUnzip)
        {
            return;
        }

        float per = mStaPercent;

        if (mUnzipState == 3)
        {
            text.text = "加载资源" + (int)(per * 100d) + "%";
        }
        else if (mUnzipState == 2)
        {
            text.text = "解压缩" + (int)(per * 100d) + "%";
        }
        // The slider is set in every state, including after a failure, before the state checks
        // below.
        CLogger.Log("update==>"+per);
        mSlider.value = per;

        if (mUnzipState == 1)
        {
            mIsPreUnzip = false;
            // UnZipView.active is the legacy Unity property for turning the view object on or off.
            UnZipView.active = false;
            if (mOnUnzipFinished != null)
            {
                mOnUnzipFinished();
            }


        }
        else if (mUnzipState < 0)
        {
            // On failure the view stays visible and the callback is not invoked. Polling simply
            // stops.
            mIsPreUnzip = false;
        }
    }

    public void HideLoadUI()
    {
        UnZipView.active = false;
    }

    /// <summary>
    /// Scheduled by startLoad to hide jiankangsp three seconds after loading starts.
    /// </summary>
    void guanbi()
    {
        jiankangsp.SetActive(false);
    }
    private AndroidJavaClass jc;
    private string mInnerDataPath = string.Empty;
    /// <summary>
    /// Runs on the main thread. It shows the view and enters state 3, so that Update starts
    /// polling. It then asks the Java helper to copy the packaged files.zip to
    /// persistentDataPath/Unzip.zip, which is the path UnzipResource later opens. The returned
    /// success flag is stored in re but not checked.
    /// </summary>
    public void startLoad()
    {
        persistentDataPath = Application.persistentDataPath;//根据不同游戏更换文件位置

        CLogger.Log("11111111111111");
        UnZipView.active = true;

        Invoke("guanbi", 3);
        mUnzipState = 3;
        mIsPreUnzip = true;

        CLogger.Log("222222222222222");
       jc = new AndroidJavaClass("com.melletra.STXZ.AssetCopyer");
        // Only logs here. Execution continues, and the next CallStatic runs whether or not jc is
        // null.
        if (jc == null)
        {
            CLogger.Log("AndroidJavaClass ==> null");
        }
        bool re = jc.CallStatic<bool>("copyFile", "files.zip", persistentDataPath + "/Unzip.zip");
        CLogger.Log("333333333333333");
       mInnerDataPath = Application.dataPath;

        mStaPercent = 0;
    }
}
