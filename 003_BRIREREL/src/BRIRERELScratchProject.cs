/*
 * Holds one lab program in memory and reads and writes it as JSON. Only the [JsonProperty] members
 * take part, so mValid never reaches the file or Sign. Custom audio is kept as a JSON string
 * inside the project. Every audio method decodes that string into a list, works on the list, and
 * writes the whole list back through SetAudioList. The encrypted constructor and
 * SaveWithAesEncrypt need the same key and vector to round-trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BRIREREL.Foundations;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// A lab program (.dsp file): its description, code and custom audio. The file is the
    /// project as JSON; the saved copies are AES encrypted (CBC, PKCS7, Base64) with the key and
    /// vector given, of which the first 16 bytes are used.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BRIRERELScratchProject
    {
        /// <summary>
        /// One custom audio clip; AudioData holds Base64 text and Md5 is taken over the decoded
        /// bytes.
        /// </summary>
        public class CustomAudioAttribute
        {
            public uint AudioID;
            public string AudioNmae;
            public string AudioType;
            public string AudioLength;
            public string AudioData;
            public string Md5;
            public bool IsModify;
        }

        /// <summary>
        /// False only when the encrypted constructor failed to decrypt or parse; IsValid also
        /// checks GuidNum.
        /// </summary>
        private bool mValid;

        [JsonProperty]
        public string GuidNum { get; set; }
        [JsonProperty]
        public string Title { get; set; }
        [JsonProperty]
        public string Creeator { get; set; }
        [JsonProperty]
        public string CreatDate { get; set; }
        [JsonProperty]
        public string ModifyTime { get; set; }
        [JsonProperty]
        public string FirmwareDependencyVersion { get; set; }
        [JsonProperty]
        public DspCodeType CodeType { get; set; }
        [JsonProperty]
        public string AppMinVersion { get; set; }
        [JsonProperty]
        public string AppMaxVersion { get; set; }
        [JsonProperty]
        public string PythonCode { get; set; }
        [JsonProperty]
        public string ScratchDescription { get; set; }
        /// <summary>
        /// The custom audio list, as JSON of CustomAudioAttribute items.
        /// </summary>
        [JsonProperty]
        public string AudioListContent { get; set; }
        [JsonProperty]
        public List<string> VariableList { get; set; }
        [JsonProperty]
        public List<string> ArrayList { get; set; }

        /// <summary>
        /// MD5 of the project's content; it changes whenever the content does.
        /// </summary>
        public string Sign
        {
            // The hash covers every serialized member, ModifyTime included, so editing only the
            // timestamp still gives a new Sign.
            get { return FilesHelper.md5(ToJson()); }
        }

        public BRIRERELScratchProject()
        {
            // Each new project gets a 32-digit hex guid with no hyphens ("N" format).
            GuidNum = Guid.NewGuid().ToString("N");
            Title = "";
            Creeator = "";
            CreatDate = BRIRERELHelper.GetDateTimeString();
            ModifyTime = CreatDate;
            FirmwareDependencyVersion = "";
            CodeType = DspCodeType.BLOCK_SCRATCH;
            AppMinVersion = "";
            AppMaxVersion = "";
            PythonCode = "";
            ScratchDescription = "";
            AudioListContent = "";
            // Starting with empty lists, not null, lets CopyProject copy them and lets
            // PopulateObject fill them.
            VariableList = new List<string>();
            ArrayList = new List<string>();
            mValid = true;
        }

        /// <summary>
        /// Reads an encrypted project file's content; IsValid is false when it does not decode.
        /// </summary>
        public BRIRERELScratchProject(string content, string key, string vector) : this()
        {
            // This runs after this(), so keys missing from the file keep their defaults, including
            // the freshly generated GuidNum.
            try
            {
                // Bad Base64, a wrong key or vector, or JSON that won't parse all throw, and the
                // catch turns each into mValid false.
                JsonConvert.PopulateObject(Decrypt(content, key, vector), this);
                mValid = true;
            }
            catch (Exception)
            {
                mValid = false;
            }
        }

        public bool IsValid()
        {
            // A file that decodes but sets GuidNum to null or empty still counts as invalid.
            return mValid && !string.IsNullOrEmpty(GuidNum);
        }

        /// <summary>
        /// A copy under a new guid.
        /// </summary>
        public BRIRERELScratchProject CopyProject()
        {
            // Starting from a new project gives the copy its own guid; every other serialized
            // member is then copied over.
            BRIRERELScratchProject project = new BRIRERELScratchProject();
            project.Creeator = Creeator;
            project.CreatDate = CreatDate;
            project.ModifyTime = ModifyTime;
            project.FirmwareDependencyVersion = FirmwareDependencyVersion;
            project.Title = Title;
            project.CodeType = CodeType;
            project.AppMinVersion = AppMinVersion;
            project.AppMaxVersion = AppMaxVersion;
            project.PythonCode = PythonCode;
            project.ScratchDescription = ScratchDescription;
            project.AudioListContent = AudioListContent;
            // New list instances, so later edits to either project's variables or arrays don't
            // affect the other.
            project.VariableList = new List<string>(VariableList);
            project.ArrayList = new List<string>(ArrayList);
            return project;
        }

        /// <summary>
        /// Writes the project unencrypted.
        /// </summary>
        public void Save(string path)
        {
            File.WriteAllText(path, ToJson());
        }

        public void SaveWithAesEncrypt(string path, string key, string vector)
        {
            File.WriteAllText(path, Encrypt(ToJson(), key, vector));
        }

        public List<CustomAudioAttribute> GetAudioDataList()
        {
            if (string.IsNullOrEmpty(AudioListContent))
            {
                return new List<CustomAudioAttribute>();
            }
            // An empty or null AudioListContent gives an empty list; anything else is parsed as
            // the JSON written by SetAudioList.
            return JsonConvert.DeserializeObject<List<CustomAudioAttribute>>(AudioListContent);
        }

        /// <summary>
        /// Adds an audio clip (data in Base64) under a new ID, marked as modified.
        /// </summary>
        public void AddAudioNode(string name, string type, string length, string data)
        {
            List<CustomAudioAttribute> list = GetAudioDataList();
            // The new ID is one more than the highest existing ID, or 1 for an empty list; with
            // IDs 1 and 4 present, the new clip gets 5.
            uint id = 1;
            foreach (CustomAudioAttribute audio in list)
            {
                if (audio.AudioID >= id)
                {
                    id = audio.AudioID + 1;
                }
            }
            CustomAudioAttribute node = new CustomAudioAttribute();
            node.AudioID = id;
            node.AudioNmae = name;
            node.AudioType = type;
            node.AudioLength = length;
            node.AudioData = data;
            // FromBase64String throws on text that isn't Base64, and that happens before list.Add,
            // so the audio list stays unchanged.
            node.Md5 = FilesHelper.md5(Convert.FromBase64String(data));
            node.IsModify = true;
            list.Add(node);
            SetAudioList(list);
        }

        public CustomAudioAttribute GetAudioNode(string name)
        {
            // Returns the first clip with that exact name, or null if none has it.
            return GetAudioDataList().Find(audio => audio.AudioNmae == name);
        }

        public string GetAudioDataByAudioId(string audioId)
        {
            // IDs are compared as decimal text, so "5" finds clip 5 but "05" finds nothing, and a
            // miss returns an empty string.
            CustomAudioAttribute audio = FindAudio(GetAudioDataList(), audioId);
            return audio == null ? "" : audio.AudioData;
        }

        public string GetAudioDataTypeByAudioId(string audioId)
        {
            CustomAudioAttribute audio = FindAudio(GetAudioDataList(), audioId);
            return audio == null ? "" : audio.AudioType;
        }

        public string GetAudioDataByFileName(string name)
        {
            CustomAudioAttribute audio = GetAudioNode(name);
            return audio == null ? "" : audio.AudioData;
        }

        public void DeleteAudioByID(string audioId)
        {
            List<CustomAudioAttribute> list = GetAudioDataList();
            // Removes every clip whose ID text matches; with no match the list is written back
            // unchanged.
            list.RemoveAll(audio => audio.AudioID.ToString() == audioId);
            SetAudioList(list);
        }

        public void DeleteAudioByFileName(string name)
        {
            List<CustomAudioAttribute> list = GetAudioDataList();
            // Removes every clip with this name, whereas GetAudioNode returns only the first one.
            list.RemoveAll(audio => audio.AudioNmae == name);
            SetAudioList(list);
        }

        public void ChangeAudioFileName(string audioId, string newName)
        {
            List<CustomAudioAttribute> list = GetAudioDataList();
            CustomAudioAttribute audio = FindAudio(list, audioId);
            // A miss returns without writing, so AudioListContent is left exactly as it was.
            if (audio != null)
            {
                audio.AudioNmae = newName;
                SetAudioList(list);
            }
        }

        public void SetAudioModifyAttribute(string audioId, bool modify)
        {
            List<CustomAudioAttribute> list = GetAudioDataList();
            CustomAudioAttribute audio = FindAudio(list, audioId);
            if (audio != null)
            {
                audio.IsModify = modify;
                SetAudioList(list);
            }
        }

        public void SetAudioDataAttribute(string audioId, string data)
        {
            List<CustomAudioAttribute> list = GetAudioDataList();
            CustomAudioAttribute audio = FindAudio(list, audioId);
            if (audio != null)
            {
                // The data is replaced as given, while Md5 keeps the value taken when the clip was
                // added.
                audio.AudioData = data;
                SetAudioList(list);
            }
        }

        private static CustomAudioAttribute FindAudio(List<CustomAudioAttribute> list, string audioId)
        {
            return list.Find(audio => audio.AudioID.ToString() == audioId);
        }

        private void SetAudioList(List<CustomAudioAttribute> list)
        {
            // Rewrites the whole audio JSON string, which changes Sign whenever a clip changes.
            AudioListContent = JsonConvert.SerializeObject(list);
        }

        private string ToJson()
        {
            // Serializes only the opt-in members; Save, SaveWithAesEncrypt and Sign all depend on
            // this output.
            return JsonConvert.SerializeObject(this);
        }

        private static string Encrypt(string text, string key, string vector)
        {
            using (Aes aes = CreateAes(key, vector))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                // The output is Base64 of the CBC ciphertext, which Decrypt reverses in the
                // opposite order.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        private static string Decrypt(string text, string key, string vector)
        {
            using (Aes aes = CreateAes(key, vector))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(text);
                // A wrong key or vector usually fails the PKCS7 padding check and throws, and the
                // encrypted constructor catches that.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateAes(string key, string vector)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key ?? "");
            byte[] vectorBytes = Encoding.UTF8.GetBytes(vector ?? "");
            // Key and vector are cut to 16 bytes, or padded with zero bytes if shorter, so AES
            // uses a 128-bit key and a full block IV.
            Array.Resize(ref keyBytes, 16);
            Array.Resize(ref vectorBytes, 16);
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = keyBytes;
            aes.IV = vectorBytes;
            return aes;
        }
    }
}
