/*
 * Wraps System.IO calls for folders and files under a base path, joining the path parts with "/".
 * It also offers plain or AES-encrypted XML save and load. initialize stores Unity's data and
 * persistent paths and creates the "gamedata" folder; the path getters return null until it runs.
 * Most operations check existence first and log through Debug.Log instead of throwing when a
 * precondition fails. Encrypted files are base64 text produced by encryptData and read back
 * through readFile and decryptData.
 */
using System;
using UnityEngine;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class fileManager {
	/// <summary>
	/// Both paths are null until initialize assigns them.
	/// </summary>
	private static string datapath;
	private static string docpath;

    public static string dataPath
    {
        get { return datapath; }
    }
    public static string docPath
    {
        get { return docpath; }
    }
    /// <summary>
    /// Safe to call more than once, since the folder is created only when it is missing.
    /// </summary>
    public static void initialize() {

        datapath = Application.dataPath;
		docpath = Application.persistentDataPath;
		//base save data folder
		if (!checkDirectory(docpath, "gamedata")) {
			createDirectory(docpath, "gamedata");
		}

    }

	/*--------------------------------------------------
	 * DIRECTORY
	 * ------------------------------------------------*/

	public static bool checkDirectory(string path, string directory) {
		if (Directory.Exists(path+"/"+directory)) {
			return true;
		} else {
			return false;
		}
	}
	public static void createDirectory(string path, string directory) {

        if (!checkDirectory(path, directory))
        {
            Directory.CreateDirectory(path + "/" + directory);
        }
        else
        {
            Debug.Log("Error: You are trying to create the directory " + path + "/" + directory + " but it already exists!");
        }

    }
	public static void deleteDirectory(string path, string directory) {

        
        if (checkDirectory(path,directory)) {
            // The true flag deletes the folder with all its contents.
            Directory.Delete(path + "/" + directory, true);
        } else {
            Debug.Log("Error: You are trying to delete the directory " + directory + " but it does not exist!");
        }
    }
	public static void moveDirectory(string path, string originalDestination, string newDestination) {
        // Moves only when the source exists and the target name is free; otherwise it logs and
        // nothing changes.
        if (checkDirectory(path, originalDestination) && !checkDirectory(path, newDestination))
        {
            Directory.Move(path + "/" + originalDestination, path + "/" + newDestination);
        }
        else {
            Debug.Log("Error: You are trying to move a directory but it either does not exist or a folder of the same name already exists");
        }
    }
	public static string[] findSubDirectories(string path, string directory) {

		// Returns full paths, not bare folder names, unlike findFiles.
		string[] files = Directory.GetDirectories (path + "/" + directory);
        
		return files;
	}

	/*--------------------------------------------------
	 * FILES
	 * ------------------------------------------------*/

	public static string[] findFiles(string path, string directory, string searchpattern) {

		// Throws if the folder does not exist, because no existence check is made first.
		string[] files = Directory.GetFiles (path + "/" + directory, searchpattern);

		if (files.Length >0) {
			for (int i = 0; i < files.Length; i++) {
				string pName = files [i];
				int length = pName.Length;

				int lasttSlash = pName.LastIndexOf ('/');
				int lastbackSlash = pName.LastIndexOf('\\');
				
				// Cuts after whichever separator comes last, so both "/" and "\" work. For
				// example, "a/b\save.xml" gives "save.xml". With no separator both indexes are -1,
				// start is 0, and the name is kept whole.
				int start = ((lasttSlash > lastbackSlash) ? lasttSlash:lastbackSlash) + 1;

				files [i] = pName.Substring (start, length - start);
			}
		}

		return files;
	}
	public static bool checkFile(string path, string filePath) {

		if (File.Exists(path+"/"+filePath)) {
			return true;
		} else {
			return false;
		}

	}
	public static void createFile(string path, string directory, string filename, string filetype, string fileData) {

		if (checkDirectory(path, directory)) {

			// Never overwrites: an existing file is left as it is and only logged.
			if (!checkFile(path,directory+"/"+filename+"."+filetype)) {
				File.WriteAllText(path+"/"+directory+"/"+filename+"."+filetype, fileData);
			}else
			{
				Debug.Log ("The file " + filename + " already exists in " + path+"/"+directory);
			}

		} else {

			Debug.Log ("Unable to create file as the directory " + directory + " does not exist");
		}
	}
	/// <summary>
	/// Returns null when the folder or file is missing, so callers must check before using the
	/// text.
	/// </summary>
	public static string readFile(string path, string directory, string filename, string filetype) {
		if (checkDirectory(path, directory)) {

			if (checkFile (path, directory + "/" + filename + "." + filetype)) {
				string filedata = File.ReadAllText (path + "/" + directory + "/" + filename + "." + filetype);
				return filedata;
			} else {
				Debug.Log ("The file " +  filename + " does not exist in " + path+"/"+directory);
				return null;
			}

		} else {

			Debug.Log ("Unable to read the file as the directory " + directory + " does not exist");
			return null;
		}
	}
	public static void deleteFile(string path, string filePath) {
		if (File.Exists(path + "/" + filePath)) {
			File.Delete (path+"/"+filePath);
		} else {
			Debug.Log ("unable to delete file as it does not exist");
		}
	}
	public static void updateFile(string path, string directory, string filename, string filetype, string fileData, string mode) {
		if (checkDirectory(path, directory)) {

			if (checkFile (path, directory + "/" + filename + "." + filetype)) {
				// Only "replace" and "append" do anything; any other mode leaves the file
				// unchanged without a log.
				if (mode == "replace") {
					File.WriteAllText (path + "/" + directory + "/" + filename + "." + filetype, fileData); 
				} else if (mode == "append") {
					File.AppendAllText (path + "/" + directory + "/" + filename + "." + filetype, fileData);
				}

			} else {
				Debug.Log ("The file " +  filename + " does not exist in " + path+"/"+directory);

			}

		} else {
			Debug.Log ("Unable to create file as the directory " + directory + " does not exist");
		}
	}
	/// <summary>
	/// Overwrites any existing file, unlike createFile. A mode other than "plaintext" or "encrypt"
	/// writes nothing.
	/// </summary>
	public static void createXMLFile(string path, string directory, string filename, string filetype, string fileData, string mode){
		if (checkDirectory(path, directory)) {
			
			if (mode == "plaintext") {
				File.WriteAllText (path + "/" + directory + "/" + filename + "." + filetype, fileData);
			}
			if (mode == "encrypt") {
				
				fileData = encryptData (fileData);
				File.WriteAllText (path + "/" + directory + "/" + filename + "." + filetype, fileData);
			}
			
		} else {
			Debug.Log ("Unable to create file as the directory " + directory + " does not exist");
		}
	}
	public static XmlDocument loadXMLFile(string path, string directory, string filename, string filetype, string mode){
		XmlDocument xDoc = new XmlDocument ();
		// Stops the parser from fetching external DTDs or entities while loading.
		xDoc.XmlResolver = null;
		//check that the file exists
		if (checkFile(path, directory + "/" + filename + "." + filetype)) {
			//check that the file mode is plain text
			if (mode == "plaintext") {
				//try loading the file, ignoring corrupt data
				try {
					// A parse failure is swallowed, so the caller gets an empty document.
					xDoc.Load (path + "/" + directory + "/" + filename + "." + filetype);
				} catch {
				}
			} else if (mode == "encrypt") {
				//load up the data
				string xmlData = readFile (path, directory, filename, filetype);
				//decrypt that data
				xmlData = decryptData (xmlData);
				//try loading the file, ignoring corrupt data
				try{
				xDoc.LoadXml (xmlData);
				}catch{
				}
			}
		}
		// Returns an empty document with no root when the file is missing or unreadable, so
		// callers should check DocumentElement.
		return xDoc;
	}
	/// <summary>
	/// With the default "" the inner text is set to empty; passing null leaves it unset.
	/// </summary>
	public static XmlElement createXMLElement(XmlDocument xmlObject, string elementName, string innerValue = "", string[] attributeList = null, string[] attributeValues = null){
		//create the element and then append the update
		XmlElement xDataElement = xmlObject.CreateElement(elementName);

		//counter to help us iterate through the attribute values
		int i = 0;

		//to allow only elements with attributes to have an inner value, we check to see if the inner xml is null first
		if (innerValue != null) {
			xDataElement.InnerText = innerValue;
		}
		if (attributeList != null) {


			foreach (string attribute in attributeList) {

				// Values are matched to names by position, so attributeValues must be non-null and
				// at least as long as attributeList, or this throws.
				xDataElement.SetAttribute (attribute, attributeValues [i]);
				i = i + 1;
			}
		}
		//return the xmlelement with all the desired attributes and inner text added
		return xDataElement;
	}

	/*--------------------------------------------------
	 * ENCRYTION
	 * ------------------------------------------------*/

	public static string encryptData(string toEncrypt) { 
		byte[] keyArray = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!"); 
		
		// 256-AES key 
		byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt); 
		
		RijndaelManaged rDel = new RijndaelManaged(); 
		
		rDel.Key = keyArray;
		// ECB uses no IV, so decryptData needs only the key to reverse this.
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform cTransform = rDel.CreateEncryptor(); 
		// PKCS7 pads up to the 16-byte AES block. For example, a 5-byte input becomes 16 bytes,
		// which encodes to 24 base64 characters.
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, 
		                                                    toEncryptArray.Length); 
		return Convert.ToBase64String(resultArray, 0, resultArray.Length); 
	}
	public static string decryptData(string toDecrypt) { 
		byte[] keyArray = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!"); 
		
		// 256-AES key 
		try { 
			// Any base64, key or padding error ends in the catch below.
			byte[] toEncryptArray = Convert.FromBase64String(toDecrypt); 
			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyArray;
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7; 
			ICryptoTransform cTransform = rDel.CreateDecryptor(); 
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, 
			                                                    toEncryptArray.Length); 
			return Encoding.UTF8.GetString(resultArray); 
		} catch 
		{ 
			// Failures return an empty string rather than null or an exception.
			return string.Empty;
		} 
	}
}
