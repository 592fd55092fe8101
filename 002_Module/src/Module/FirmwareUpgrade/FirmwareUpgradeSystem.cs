/*
 * Parses a firmware release configuration into FirmwareRelease and FirmwareModule objects,
 * compares dotted version strings, unpacks tar archives and filters file names by suffix. LoadFile
 * reads a UTF-8 file and ParserCFGByFileNmae passes its text to ParserCFGByContent. That method
 * fills a caller-supplied or new FirmwareRelease and builds one FirmwareModule per module node,
 * with a file path under the release's version folder. The helpers are static and share no state
 * apart from the fixed suffix list that CanCopy checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using COMMON;
using Base.CONTROL;
using LOGIC;
using UI;
using UnityEngine;
using ICSharpCode.SharpZipLib.Tar;
using BRIREREL;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using BRIREREL.Foundations.Datastructure;

namespace Module.FirmwareUpgrade
{
	public class VersionFile
	{
		public string product_version { get; set; }

		public string flow { get; set; }

		public string released_time { get; set; }

		public Dictionary<string, object> release_note { get; set; }
	}

	/// <summary>
	/// One firmware component from the config; ParserCFGByContent fills each property from the
	/// same-named XML attribute, except filename, which it builds from the parse directory, the
	/// release version and the node's text.
	/// </summary>
	public class FirmwareModule
	{
		public string id { get; set; }

		public string version { get; set; }

		public string type { get; set; }

		public string group { get; set; }
			
		public int size { get; set; }

		public string md5 { get; set; }

		public string filename { get; set; }
	}

	/// <summary>
	/// Release-level data read from the config's release node; mModuleList is replaced with a fresh
	/// list on each parse that reaches the module loop.
	/// </summary>
	public class FirmwareRelease
	{
		public string deviceid { get; set; }

		public string version { get; set; }

		public string antirollback { get; set; }

		public string antirollback_ext { get; set; }

		public string enforce { get; set; }

		public string enforce_ext { get; set; }

		public string enforce_time { get; set; }

		public string from { get; set; }

		public string expire { get; set; }

		public List<FirmwareModule> mModuleList;

		public bool isValid;

		public bool isReceiveCfg;

		public FirmwareRelease()
		{
			// Starting at 00.00.00 makes an unparsed release compare as older than any version
			// with a non-zero segment, e.g. CompareVersion("00.00.00", "01.02.03") returns -1.
			this.version = "00.00.00";
		}

		/// <summary>
		/// Returns the object to its unparsed state; the other parsed fields and mModuleList keep
		/// their previous values.
		/// </summary>
		public void Reset()
		{
			this.isReceiveCfg = false;
			this.isValid = false;
			this.version = "00.00.00";
		}
	}

	public class FirmwareUtils
	{
		private static string[] exts = new string[]
		{
			".DS_Store",
			".meta",
			".temp"
		};

		/// <summary>
		/// Returns the whole file as text, or an empty string when the file is absent; an empty
		/// result then fails ParserCFGByContent's tag check and the parse returns false.
		/// </summary>
		public static string LoadFile(string fileName)
		{
			string result;
			if (File.Exists(fileName))
			{
				Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				StreamReader streamReader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
				string text = streamReader.ReadToEnd();
				streamReader.Close();
				stream.Close();
				result = text;
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}

		public static bool ParserCFGByFileNmae(string path, string dir, ref FirmwareRelease pCfgRelease)
		{
			string content = FirmwareUtils.LoadFile(path);
			return FirmwareUtils.ParserCFGByContent(content, dir, ref pCfgRelease);
		}

		/// <summary>
		/// Returns false and leaves earlier fields untouched when the opening tag is missing or the
		/// XML won't load. Text before the tag is dropped and NUL characters at either end are
		/// trimmed, so a zero-padded buffer still loads.
		/// </summary>
		public static bool ParserCFGByContent(string content, string dir, ref FirmwareRelease pCfgRelease)
		{
			if (pCfgRelease == null)
			{
				pCfgRelease = new FirmwareRelease();
			}
			int tagIndex = content.IndexOf("<brirerel>");
			if (tagIndex <= 0)
			{
				Debug.Log("CFG 文件错误");
				return false;
			}
			content = content.Substring(tagIndex).Trim(new char[]
			{
				'\0'
			});
			XmlDocument xmlDocument = new XmlDocument();
			// With a null XmlResolver the parser does not resolve external entities or DTDs
			// referenced in the content.
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.LoadXml(content);
			}
			catch (Exception ex)
			{
				Debuger.Log("log_ver1.0", "CFG 文件错误：" + ex.Message);
				return false;
			}
			// Expected layout: root element, then a device node whose id is read, then that node's
			// first grandchild carrying the release attributes, whose child nodes are the modules.
			XmlNode xmlNode = xmlDocument.FirstChild.FirstChild;
			if (xmlNode == null)
			{
				Debug.Log("解析CFG文件错误");
				return false;
			}
			// Each attribute read here and below must exist: a missing one gives a null node, and
			// reading .Value then throws an exception that this method does not catch.
			pCfgRelease.deviceid = xmlNode.Attributes["id"].Value;
			XmlNode xmlNode2 = xmlNode.FirstChild.FirstChild;
			if (xmlNode2 == null)
			{
				Debug.Log("解析CFG文件错误");
				return false;
			}
			pCfgRelease.version = xmlNode2.Attributes["version"].Value;
			pCfgRelease.antirollback = xmlNode2.Attributes["antirollback"].Value;
			pCfgRelease.antirollback_ext = xmlNode2.Attributes["antirollback_ext"].Value;
			pCfgRelease.enforce_ext = xmlNode2.Attributes["enforce_ext"].Value;
			pCfgRelease.enforce_time = xmlNode2.Attributes["enforce_time"].Value;
			pCfgRelease.from = xmlNode2.Attributes["from"].Value;
			pCfgRelease.expire = xmlNode2.Attributes["expire"].Value;
			pCfgRelease.mModuleList = new List<FirmwareModule>();
			foreach (XmlNode xmlNode3 in xmlNode2.ChildNodes)
			{
				FirmwareModule firmwareModule = new FirmwareModule();
				firmwareModule.id = xmlNode3.Attributes["id"].Value;
				firmwareModule.version = xmlNode3.Attributes["version"].Value;
				firmwareModule.type = xmlNode3.Attributes["type"].Value;
				firmwareModule.group = xmlNode3.Attributes["group"].Value;
				int size = 0;
				// A non-numeric size leaves 0 rather than failing the parse.
				int.TryParse(xmlNode3.Attributes["size"].Value, out size);
				firmwareModule.size = size;
				firmwareModule.md5 = xmlNode3.Attributes["md5"].Value;
				// No separator is added after dir, so it must end with one: dir "fw/", version
				// "01.02.03" and node text "main.bin" give "fw/01.02.03/main.bin".
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(dir);
				stringBuilder.Append(pCfgRelease.version);
				stringBuilder.Append("/");
				stringBuilder.Append(xmlNode3.InnerText);
				firmwareModule.filename = stringBuilder.ToString();
				pCfgRelease.mModuleList.Add(firmwareModule);
			}
			return true;
		}

		/// <summary>
		/// Returns 1, -1 or 0 by comparing dot-separated segments as integers from the left, so
		/// "1.2.10" beats "1.2.9". Only segments both strings have are compared, so "1.2" equals
		/// "1.2.5". A non-numeric segment counts as 0, and a null or empty input gives 0.
		/// </summary>
		public static int CompareVersion(string ver1, string ver2)
		{
			int result;
			if (string.IsNullOrEmpty(ver1) || string.IsNullOrEmpty(ver2))
			{
				result = 0;
			}
			else
			{
				string[] parts1 = ver1.Split(new char[]
				{
					'.'
				});
				string[] parts2 = ver2.Split(new char[]
				{
					'.'
				});
				for (int i = 0; i < parts1.Length && i < parts2.Length; i++)
				{
					int segment1;
					int.TryParse(parts1[i], out segment1);
					int segment2;
					int.TryParse(parts2[i], out segment2);
					if (segment1 > segment2)
					{
						return 1;
					}
					if (segment1 < segment2)
					{
						return -1;
					}
				}
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Extracts the tar entries under strUnpackDir, which must end with a separator because
		/// entry names are appended to it directly. Returns false if the file is missing or
		/// anything throws, and true otherwise, even when some entries were skipped.
		/// </summary>
		public static bool UnpackTarFiles(string strFilePath, string strUnpackDir)
		{
			bool unpacked;
			try
			{
				if (!File.Exists(strFilePath))
				{
					unpacked = false;
				}
				else
				{
					if (!Directory.Exists(strUnpackDir))
					{
						Directory.CreateDirectory(strUnpackDir);
					}
					FileStream baseInputStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					TarInputStream tarInputStream = new TarInputStream(baseInputStream);
					TarEntry nextEntry;
					while ((nextEntry = tarInputStream.GetNextEntry()) != null)
					{
						// Entries whose resolved path would land outside the unpack directory,
						// such as names containing "..", are skipped.
						if (!FirmwareUtils.IsInsideDir(strUnpackDir, strUnpackDir + nextEntry.Name))
						{
							continue;
						}
						string directoryName = Path.GetDirectoryName(nextEntry.Name);
						string fileName = Path.GetFileName(nextEntry.Name);
						// A directory entry has an empty file name, so it only creates the folder;
						// a file entry is copied in 2048-byte chunks until Read returns 0 at the
						// end of that entry.
						if (directoryName != string.Empty)
						{
							Directory.CreateDirectory(strUnpackDir + directoryName);
						}
						if (fileName != string.Empty)
						{
							FileStream fileStream = File.Create(strUnpackDir + nextEntry.Name);
							int bytesRead = 2048;
							byte[] buffer = new byte[2048];
							for (;;)
							{
								bytesRead = tarInputStream.Read(buffer, 0, buffer.Length);
								if (bytesRead <= 0)
								{
									break;
								}
								fileStream.Write(buffer, 0, bytesRead);
							}
							fileStream.Close();
						}
					}
					tarInputStream.Close();
					baseInputStream.Close();
					unpacked = true;
				}
			}
			catch (Exception)
			{
				unpacked = false;
			}
			return unpacked;
		}

		/// <summary>
		/// Makes both paths absolute and checks that the target starts with the base plus a
		/// trailing separator, so a sibling such as "out2" is not taken to be inside "out". The
		/// comparison is ordinal, so differences in case count.
		/// </summary>
		private static bool IsInsideDir(string baseDir, string target)
		{
			string basePath = string.IsNullOrEmpty(baseDir) ? Directory.GetCurrentDirectory() : Path.GetFullPath(baseDir);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				basePath += Path.DirectorySeparatorChar;
			}
			string targetPath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? Path.Combine(Directory.GetCurrentDirectory(), target) : target);
			return targetPath.StartsWith(basePath, StringComparison.Ordinal);
		}

		/// <summary>
		/// Rejects names ending in any suffix listed in exts; every other name, including an empty
		/// one, returns true.
		/// </summary>
		public static bool CanCopy(string filename)
		{
			foreach (string ext in FirmwareUtils.exts)
			{
				if (filename.EndsWith(ext))
				{
					return false;
				}
			}
			return true;
		}
	}
}
