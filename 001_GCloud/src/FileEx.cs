/*
 * Thin wrappers over System.IO. The write methods create the target's folder first and log
 * failures instead of throwing, while the read methods let exceptions pass through to the caller.
 */
using System.Text;
using System.IO;

public  static class FileEx
{
	public static void EnsureDirectoryExist(string directory)
	{
		if(!Directory.Exists(directory))
		{
			try{
				Directory.CreateDirectory(directory);
			}catch(System.Exception e){
				Debug.LogError(e.StackTrace);
			}
		}
	}

	public static void WriteAllText(string path, string contents, Encoding encoding)
	{
		// Path.GetDirectoryName takes the folder part of the path, for example a/b/c.png gives
		// a/b.
		var directory = Path.GetDirectoryName(path);
		try{
			EnsureDirectoryExist(directory);
			
			File.WriteAllText(path, contents, encoding);
		}catch(System.Exception e)
		{
			Debug.LogError(e);
		}
	}

	public static void WriteAllBytes(string path, byte[] bytes)
	{
		var directory = Path.GetDirectoryName(path);
		try{
			EnsureDirectoryExist(directory);
			File.WriteAllBytes( path, bytes );
		}catch(System.Exception e)
		{
			Debug.LogError(e);
		}
	}

	public static string ReadAllText(string path)
	{
		return File.ReadAllText( path );
	}

	public static byte[] ReadAllBytes(string path)
	{
		return File.ReadAllBytes( path );
	}

	public static System.DateTime GetLastWriteTime(string path)
	{
		// A missing file reports the current time as its last write time, so an age check treats
		// it as brand new.
		if(!File.Exists(path))
			return System.DateTime.Now;
		System.DateTime date;
		FileInfo file = new FileInfo(path);
		date = file.LastWriteTime;
		return date;
	}
}
