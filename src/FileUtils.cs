/*
 * Static helpers over System.IO for creating, writing, reading, listing, copying, moving and
 * deleting files and directories, plus one Unity byte loader that reads through WWW on Android.
 * Writers create missing directories first and truncate existing files. Listing and delete helpers
 * return null or do nothing when a path is absent. The stream-returning methods hand the open
 * stream to the caller, who must close it. DeleteFilesInDir routes each file through DeleteFile;
 * the other methods call System.IO directly.
 */
using UnityEngine;
using System.IO;
public class FileUtils {

    /// <summary>
    /// 往已存在目录写文件
    /// </summary>
    /// <param name="file_path">要写入的文件的绝对路径</param>
    /// <param name="file_name">文件名</param>
    /// <param name="str_data">要写入的数据</param>
    public static void WriteFileByStr(string file_path,string file_name,string str_data) {
        // Missing directories, including intermediate ones, are created so that CreateText below
        // does not fail on an absent folder.
        if (!Directory.Exists(file_path)) {
            Directory.CreateDirectory(file_path);
        }
        StreamWriter writer;
        // Both branches open the file with File.CreateText, which truncates an existing file, so
        // every call replaces the whole content with str_data plus a newline; the branch only
        // decides whether to log creation.
        if (!File.Exists(file_path + "//" + file_name))
        {
            writer = File.CreateText(file_path + "//" + file_name);
            Debug.Log("文件创建成功!");
        }
        else
        {
            writer = File.CreateText(file_path + "//" + file_name);
        }
        writer.WriteLine(str_data);
        writer.Close();
        writer.Dispose();
    }
    /// <summary>
    /// 获取文件写入对象
    /// </summary>
    /// <param name="file_path">要写入的文件的绝对路径</param>
    /// <param name="file_name">文件名</param>
    /// <returns></returns>
    public static StreamWriter getFileStreamWriter(string file_path, string file_name)
    {
        // Creates directories and truncates files the same way as WriteFileByStr, but returns the
        // writer still open; the caller owns it and must close it to flush the text.
        if (!Directory.Exists(file_path))
        {
            Directory.CreateDirectory(file_path);
        }
        StreamWriter writer;
        if (!File.Exists(file_path + "//" + file_name))
        {
            writer = File.CreateText(file_path + "//" + file_name);
            Debug.Log("文件创建成功!");
        }
        else
        {
            writer = File.CreateText(file_path + "//" + file_name);
        }
        return writer;
    }
    /// <summary>
    /// 获取目录下的文件列表
    /// </summary>
    /// <param name="path">绝对路径</param>
    /// <returns></returns>
    public static string[] GetFileListByPath(string path)
    {
        // Returns null both for a missing directory and for one with no files, so callers cannot
        // tell the two apart; otherwise it returns only bare file names, without the directory
        // part and without subdirectories.
        if (!Directory.Exists(path))
        {
            return null;
        }

        FileInfo[] files = new DirectoryInfo(path).GetFiles();

        if (files.Length == 0)
        {
            return null;
        }

        string[] result = new string[files.Length];

        for (int i = 0; i < files.Length; i++)
        {
            result[i] = files[i].Name;
        }
        return result;
    }
    /// <summary>
    /// 从src目录复制到dest目录，没有目录自动创建
    /// </summary>
    /// <param name="srcPath"></param>
    /// <param name="destPath"></param>
    public static void CopyDirectory(string srcPath,string destPath)
    {
        // Copies only the top-level files of srcPath, skips subdirectories and overwrites existing
        // targets. destPath is joined to each name by plain concatenation, so it must end with a
        // separator: "out/" plus "a.txt" gives "out/a.txt", while "out" gives "outa.txt". This
        // method does not create the destination directory.
        FileSystemInfo[] fileInfo = new DirectoryInfo(srcPath).GetFileSystemInfos();
        for (int i = 0; i < fileInfo.Length; i++)
        {
            if (fileInfo[i] is DirectoryInfo)
            {
                continue;
            }
            else
            {
                File.Copy(fileInfo[i].FullName, destPath + fileInfo[i].Name, true);
            }
        }
    }
    /// <summary>
    /// Returns null when the file is missing; otherwise reads the file into one buffer sized to its
    /// length and decodes it with Encoding.Default.
    /// </summary>
    public static string GetTxtFileContent(string path) {
        if (!File.Exists(path))
        {
            return null;
        }
        FileStream stream = File.OpenRead(path);
        byte[] result = new byte[stream.Length];
        stream.Read(result, 0, result.Length);
        string str = System.Text.Encoding.Default.GetString(result);
        stream.Close();
        stream.Dispose();
        return str;
    }

    /// <summary>
    /// Deletes only the files directly inside path and leaves subdirectories and the directory
    /// itself; a missing directory is ignored.
    /// </summary>
    public static void DeleteFilesInDir(string path) {
        if (!Directory.Exists(path))
        {
            return;
        }
        FileInfo[] files = new DirectoryInfo(path).GetFiles();
        if (files.Length == 0)
        {
            return;
        }
        for (int i = 0; i < files.Length; i++)
        {
            DeleteFile(files[i].FullName);
        }
    }

    public static void DeleteFile(string path)
    {
        File.Delete(path);
    }

    public static void createDir(string path)
    {
        // no need check exists
        Directory.CreateDirectory(path);
    }
    /// <summary>
    /// 在指定路径创建一个可写的二进制文件
    /// <param name="path"></param>
    /// </summary>
    public static BinaryWriter CreateFileWithBinary(string path)
    {
        // FileMode.Create makes a new file or truncates an existing one; the caller owns the
        // returned writer and its stream.
        return new BinaryWriter(new FileStream(path,System.IO.FileMode.Create));
    }

    private static void DeleteDir(string path)
    {
        //sub dir also will deleted
        Directory.Delete(path, true);
    }
    /// <summary>
    /// 删除文件或目录，路径不存在时返回false。
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool DeleteFileOrDir(string path)
    {
        if (!File.Exists(path) && !Directory.Exists(path))
        {
            Debug.Log("DeleteFileOrDir path is not exist");
            return false;
        }
        else
        {
            // The Directory attribute bit picks the branch; a directory is removed recursively
            // with all its contents.
            if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
            {
                Directory.Delete(path, true);
            }
            else
            {
                File.Delete(path);
            }
        }
        return true;
    }

    /// <summary>
    /// 清除目录下所有文件和文件夹包括子目录
    /// contain son dir clear
    /// </summary>
    /// <param name="path">cleardata</param>
    public static void clearFilesInDir(string path)
    {
        // Empties the directory but keeps it: files are deleted first, then each subdirectory
        // recursively.
        if (!Directory.Exists(path))
        {
            return;
        }
        DirectoryInfo dir = new DirectoryInfo(path);
        foreach (System.IO.FileInfo fi in dir.GetFiles())
        {
            fi.Delete();
        }
        foreach (System.IO.DirectoryInfo di in dir.GetDirectories())
        {
            di.Delete(true);
        }
    }
    /// <summary>
    /// 移动指定目录中所有数据到目标目录 
    /// </summary>
    /// <param name="srcDir">被移动的目录</param>
    /// <param name="endDir">目的目录</param>
    /// <returns></returns>
    public static bool copyDirData(string srcDir, string endDir)
    {
        if (!Directory.Exists(srcDir)) {
            return false;
        }
        // Directory.Move relocates srcDir to endDir, so after success srcDir no longer exists and
        // nothing is duplicated; endDir must not already exist.
        Directory.Move(srcDir, endDir);
        return true;
    }
    /// <summary>
    /// 检测文件是否存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool fileExists(string path) {
        return File.Exists(path);
    }
    /// <summary>
    /// 检测目录是否存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool dirExists(string path) {
        return Directory.Exists(path);
    }
    /// <summary>
    /// 获取文作读取流，注意使用结束后最后关闭流
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static FileStream getFileStream(string path) {
        // A missing file yields null rather than an exception.
        if (!File.Exists(path)){
            return null;
        }
        FileStream fileStream = File.OpenRead(path);
        return fileStream;
    }

    public static byte[] getFileBinaryData(string path) {
        byte[] result = null;
        // On Android the path is fetched through WWW rather than System.IO; elsewhere a plain file
        // read is used, and a missing file leaves the result null.
        if (Application.platform == RuntimePlatform.Android)
        {
            WWW www = new WWW(path);
            // Spins on isDone without yielding, so the calling thread blocks until the request
            // finishes.
            while (true) {
                if (www.isDone) {
                    break;
                }   
            }
            result = www.bytes;
            www.Dispose();
            return result;
        }
        else {
            if (File.Exists(path))
            {
                FileStream stream = File.OpenRead(path);
                result = new byte[stream.Length];
                stream.Read(result, 0, result.Length);
                stream.Close();
                stream.Dispose();
            }
            return result;
        }
    }
}
