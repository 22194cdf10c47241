/*
 * Reads and writes application settings from one of two stores. The first is the executable's
 * .config file (AppSettings plus per-user client settings sections). The second is an external XML
 * file, used when the ConfigExtPath app setting names one; there a dotted key such as
 * global.sql_connection.server maps to nested elements carrying a value attribute. The constructor
 * picks the store and caches the log, SQL and queue settings through ReadActConfig, and the
 * properties write back through WriteActConfig. Most external-file methods reload the file from
 * disk first. A FileSystemWatcher calls registered IConfigChang listeners when the file changes.
 */
using System;
using System.Configuration;
using System.IO;
using System.Collections;
using System.Xml;


namespace PRIDALIN.App.Base
{
    public class Config
    {
        /// <summary>
        /// Values cached once in the constructor. The matching properties update both the field and
        /// the active store, while the two queue values are read-only.
        /// </summary>
        private string log_file_path;
        private string log_file_name;
        private string log_file_depth;
        private string sql_server;
        private string sql_database;
        private string sql_uid;
        private string sql_password;
        private string mq_name;
        private string mq_server;

        /// <summary>
        /// In-memory copy of the external file. ReadExterniConfig replaces it on every read and
        /// sets it to null when loading fails, which makes GetValue and ExistsKey report missing
        /// keys.
        /// </summary>
        private System.Xml.XmlDocument xml;
        private System.Xml.XmlNode xmlRoot;
        
        /// <summary>
        /// Configuration used by Read, Write, Delete and Save. It is chosen in the constructor and
        /// is separate from the local variable there that opens the executable's own configuration.
        /// </summary>
        System.Configuration.Configuration config;
        /// <summary>
        /// Full path of the external file. An empty string means the executable configuration is
        /// the active store for ReadActConfig and WriteActConfig.
        /// </summary>
        string extPath = "";
        /// <summary>
        /// Expected name of the XML document element, compared case-insensitively on load. It is
        /// also the root element created for new documents.
        /// </summary>
        public string rootElement = "config";
        /// <summary>
        /// Listeners added by AddConfigChang and checked by OnChanged each time the watched file
        /// changes.
        /// </summary>
        private ArrayList configChange = new ArrayList();
        private FileSystemWatcher watcher = null;

        

        /// <summary>
        /// Reads ConfigPath and ConfigExtPath from the executable's own AppSettings and opens the
        /// configuration used by later Read and Write calls. If an external file is named, it loads
        /// that file and starts watching it. Only then are the log, SQL and queue values read, so
        /// they come from whichever store is active. Exceptions while reading the two app settings
        /// are swallowed, leaving the defaults: per-user configuration and no external file.
        /// </summary>
        public Config()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            string cfg_exe_path = "";
            try
            {
                if (config.AppSettings.Settings["ConfigPath"] != null)
                    cfg_exe_path = config.AppSettings.Settings["ConfigPath"].Value;

                // configuration in XML file path
                if (config.AppSettings.Settings["ConfigExtPath"] != null)
                    SetExtConfFile(config.AppSettings.Settings["ConfigExtPath"].Value);
            }
            catch { }
            

                    // Without ConfigPath, the per-user (roaming and local) configuration is opened
                    // so that user sections can be saved. Otherwise the configuration of the named
                    // executable is used.
                    if (cfg_exe_path == "")
                    {
                        this.config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                    }
                    else
                    {
                        this.config = ConfigurationManager.OpenExeConfiguration(cfg_exe_path);
                    }              
                   



            // The watcher starts only when an external file is configured, so in exe-config mode
            // no change notifications are raised.
            if (extPath != "")
            {
                ReadExterniConfig();
                InitEvent();
            }


            // Each call pairs an AppSettings key with a dotted XML path. For example,
            // global.log.file.path reads the value attribute of config/global/log/file/path.
            log_file_path = ReadActConfig("log_file_path", "global.log.file.path");
            log_file_name = ReadActConfig("log_file_name", "global.log.file.name");
            log_file_depth = ReadActConfig("log_file_depth", "global.log.file.depth");

            sql_server = ReadActConfig("sql_server", "global.sql_connection.server");
            sql_database = ReadActConfig("sql_database", "global.sql_connection.database");
            sql_uid = ReadActConfig("sql_uid", "global.sql_connection.uid");
            // The password is kept encrypted in both stores and decrypted once here. SQL_Password
            // encrypts it again when writing.
            sql_password = Crypt.Decrypt(ReadActConfig("sql_password", "global.sql_connection.password"));

            mq_name = ReadActConfig("mq_name", "global.log.queue.name");
            mq_server = ReadActConfig("mq_server", "global.log.queue.server");
        }

        #region Extern xml file
        // load exists file
        public void LoadExtConfFile(string fileName)
        {
            // Unlike SetExtConfFile, this reads the existing document at once and throws if the
            // file cannot be loaded.
            extPath = GetPathFilename(fileName);
            xml = new XmlDocument();
            xml.Load(extPath);
            xmlRoot = xml.DocumentElement;
        }

        // new xml file
        public void SetExtConfFile(string fileName)
        {
            // Starts a document in memory that holds only the root element; nothing is written to
            // disk here. The constructor's later ReadExterniConfig replaces it with the file's
            // contents.
            extPath = GetPathFilename(fileName);
            xml = new XmlDocument();
            xml.AppendChild(xml.CreateElement(rootElement));
            xmlRoot = xml.FirstChild;
        }

        private string GetPathFilename(string fileName)
        {
            // A colon after the first character is taken as a drive-qualified path and returned
            // unchanged. Any other non-blank name is joined to the current working directory, so
            // settings.xml becomes <current directory>/settings.xml. Blank names are returned as
            // given.
            if (fileName.Trim() != "")
{
                if (fileName.IndexOf(':') > 0)
                {
                    // fully path
                }
                else
                {
                    // relative path
                    return Path.Combine(Environment.CurrentDirectory, fileName);
                }
            }
            return fileName;        
        }

        // if extern config use, read global.* from xml else read from exe
        string ReadActConfig(string key1, string key2)
        {
            // key1 is the AppSettings key and key2 the dotted XML path. In exe mode a missing key
            // gives an empty string; in XML mode it gives null.
            return (extPath == "") ? Read(key1) : GetValue(key2);
        }

        void WriteActConfig(string key1, string key2, string value)
        {
            // Both branches persist immediately: Write(key, value) saves the configuration, and
            // SetValue saves the XML file.
            if (extPath == "") Write(key1, value);
            else SetValue(key2, value);
        }

        public void Dispose()
        {
            // Stops file notifications before the document references are dropped, so OnChanged is
            // not raised after disposal.
            if (watcher != null) watcher.Dispose();
            xml = null;
            xmlRoot = null;
            config = null;
        }

        // открытие и парсинг xml файла
        private void ReadExterniConfig()
        {
            try
            {
                // Loads the whole file again on every call, so edits made on disk are seen by the
                // next read.
                xml = new XmlDocument();
                xml.Load(extPath);
                // If the document element has a different name, xmlRoot keeps the node it held
                // before this load.
                if (xml.DocumentElement.Name.ToUpper() == rootElement.ToUpper())
                {
                    xmlRoot = xml.DocumentElement;
                }
            }
            catch (Exception e)
            {
                // Load failures are only printed to the console. With xml null, the getters report
                // keys as missing.
                Console.WriteLine(e.ToString());
                xml = null;
            }
        }

        // события на изменение параметров в конфигурационном файле
        void InitEvent()
        {
            if (extPath != "")
            {
                // Splits the path into directory and file name. For example, C:\app\cfg.xml gives
                // the filter cfg.xml, and blanking the last part before rejoining gives the
                // directory C:\app\ (with a trailing separator) as the watcher's Path.
                String[] path_parts = extPath.Split(Path.DirectorySeparatorChar);
                String filename = path_parts[path_parts.Length - 1];

                path_parts[path_parts.Length - 1] = "";

                watcher = new System.IO.FileSystemWatcher();
                watcher.Path = string.Join(Path.DirectorySeparatorChar.ToString(), path_parts);

                // Only the Changed event is subscribed below, so the extra notify filters matter
                // only as far as they raise Changed.
                watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
                watcher.Filter = filename;
                // FileSystemWatcher raises this handler on a thread-pool thread, not the UI
                // thread, so listeners must not touch controls directly.
                watcher.Changed += new FileSystemEventHandler(OnChanged);

                // Begin watching.
                watcher.EnableRaisingEvents = true;
            }
        }

        // добавить параметр проверяемый на изменения, обработчик в потомка
        public interface IConfigChang
        {
            /// <summary>
            /// Key is the dotted XML path to watch, Value is the value the listener currently
            /// holds, and onChange receives the new value read from the file.
            /// </summary>
            void onChange(String key, String value);
            String Key();
            String Value();
        }

        public void AddConfigChang(IConfigChang obj)
        {
            // Listeners are never removed, and the same object added twice is notified twice.
            configChange.Add(obj);
        }

        // обработчик событий 
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            // читаем параметры из файла
            String value;
            // Each key is read again from disk, because GetValue reloads the file, and compared
            // with the listener's own Value. For example, a listener holding 5 for global.x is
            // called with 7 after the file is saved with 7. A key that has disappeared gives null,
            // which also counts as a change for a listener holding a value.
            foreach (IConfigChang cfg in configChange)
            {
                value = GetValue(cfg.Key());
                if (value != cfg.Value())
                {
                    cfg.onChange(cfg.Key(), value);
                }
            }
        }

        public void SaveExtTo(string fileName)
        {
            try
            {
                // Writes the in-memory document under another name without changing extPath. A
                // failed save discards the in-memory document.
                xml.Save(GetPathFilename(fileName));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                xml = null;
            }
        }

        public void SaveExt()
        {
            try
            {
                // A failed save is only printed to the console, and the document stays in memory.
                xml.Save(extPath);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        } 


     
   

        // created empty xml file
        public void CreateExtFile(string fileName)
        {
            try
            {
                // Writes a file containing only the root element, without changing extPath or the
                // current document.
                XmlDocument emptyXml = new XmlDocument();
                emptyXml.AppendChild(emptyXml.CreateElement(rootElement));
                emptyXml.Save(GetPathFilename(fileName));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }         
        }




      

        // проверяет есть ли такой ключ, в extern xml файле
        public bool ExistsKey(string key)
        {
            // Returns true only when the reload succeeded and every segment of the dotted path
            // exists, whether or not the last node has a value attribute.
            try
            {
                ReadExterniConfig();
                XmlNode node = FindNode(key);
                if (xml != null && node != null) return true; else return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        // extern xml config 
        public string GetValue(string key)
        {
            try
            {
                ReadExterniConfig();
                XmlNode node = FindNode(key);
                if (xml != null && node != null)
                {
                    // A node without a value attribute gives null, the same result as a missing
                    // node.
                    return (node.Attributes["value"] == null ? null : node.Attributes["value"].Value);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        public string GetUserValue(string key)
        {
            // Prefixes the key with the per-user section name, so each Windows account has its own
            // subtree, such as users_DOMAIN-USER.theme.
            return GetValue(GetUserSectionName + "." + key);
        }

        public string GetCryptValue(string key)
        {
            // Pairs with SetCryptValue, which stores the encrypted form of the value.
            return Crypt.Decrypt(GetValue(key));
        }

        public string GetCryptUserValue(string key)
        {
            return GetCryptValue(GetUserSectionName + "." + key);
        }

        // возвращает все подчиненные узлы
        public string[] GetKeys(string key)
        {
            // A missing key makes node null; the resulting exception is caught and null is
            // returned. A key with no listed children returns an empty array instead.
            try
            {
                ReadExterniConfig();
                XmlNode node = FindNode(key);
                String keys = "";
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    // Children whose rem attribute is present and non-empty are left out of the
                    // result.
                    if (node.ChildNodes[i].Attributes["rem"] == null ||
                        node.ChildNodes[i].Attributes["rem"].Value == "")
                    {
                        // Names are joined with '|' and split again at the end. For example,
                        // children a and b give "|a|b", then "a|b", then {a, b}.
                        keys += "|" + node.ChildNodes[i].Name;
                    }
                }
                if(keys.Length > 0) keys = keys.Substring(1); // delete first '|'
                else return new string[0];
                return keys.Split('|');
            }
            catch
            {
                return null;
            }
        }

        // возвращает все подчиненные узлы, в виде пар ключ-значение
        public Hashtable GetAllValues(string key)
        {
            try
            {
                // Maps each child element name to its value attribute. Two children with the same
                // name make Hashtable.Add throw, and then the whole call returns null, as it does
                // for a missing key.
                Hashtable h = new Hashtable();

                ReadExterniConfig();
                XmlNode node = FindNode(key);
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (node.ChildNodes[i].Attributes["value"] != null) // если потомку сооветствует value, то добавляем его в hashtable
                        h.Add(node.ChildNodes[i].Name, node.ChildNodes[i].Attributes["value"].Value.ToString());
                }
                return h;
            }
            catch
            {
                return null;
            }
        }

        // возвращает все подчиненные узлы, в виде ArrayList
        public ArrayList GetAllValuesArrayList(string key)
        {
            try
            {
                // Each entry is a two-element array {name, value}. Unlike GetAllValues, it keeps
                // document order and duplicate names.
                ArrayList a = new ArrayList();

                ReadExterniConfig();
                XmlNode node = FindNode(key);
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (node.ChildNodes[i].Attributes["value"] != null) // если потомку сооветствует value, то добавляем его в ArrayList
                        a.Add(new String[] { node.ChildNodes[i].Name, node.ChildNodes[i].Attributes["value"].Value.ToString()});
                }
                return a;
            }
            catch
            {
                return null;
            }
        }


        public string[] GetUserKeys(string key)
        {
            return GetKeys(GetUserSectionName + "." + key);
        }

        /// <summary>
        /// Reloads the file, creates any missing elements along the dotted path, sets or adds the
        /// value attribute on the last element, and saves the whole document to extPath. Exceptions
        /// reach the caller.
        /// </summary>
        public void SetValue(string key, string value)
        {
            try
            {
                ReadExterniConfig(); // если за время прошедшее после загрузки, в файл внесли какие-то изменения, то загружаем их
                if (xml == null) xml = new XmlDocument();
                // A failed or empty load leaves a document with no root, so the root element is
                // created before the path is built.
                if (xml.ChildNodes.Count == 0) { xml.AppendChild(xml.CreateElement(rootElement)); xmlRoot = xml.FirstChild; }
                XmlNode node = xmlRoot;
                string[] parts = key.Split(new char[] { '.' });
                string path = "";
                foreach (string part in parts)
                {
                    // For global.login.auto_login, the loop checks global, then global.login, then
                    // global.login.auto_login. Each missing element is appended under the node
                    // found in the step before.
                    path += (path == "" ? part : "." + part);
                    XmlNode exists = FindNode(path);
                    if (exists == null) node.AppendChild(xml.CreateElement(part));
                    node = FindNode(path);
                }
                if (node.Attributes["value"] == null)
                {
                    XmlAttribute attr = xml.CreateAttribute("value");
                    attr.Value = value;
                    node.Attributes.Append(attr);
                }
                else
                {
                    node.Attributes["value"].Value = value;
                }
                xml.Save(extPath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the path the same way as SetValue, but on the current in-memory document, with no
        /// reload and no save. It needs a loaded document: when xmlRoot is null, the first append
        /// throws and the exception is passed on.
        /// </summary>
        public void SetValueNoSave(string key, string value)
        {
            try
            {
                XmlNode node = xmlRoot;
                string[] parts = key.Split(new char[] { '.' });
                string path = "";
                foreach (string part in parts)
                {
                    path += (path == "" ? part : "." + part);
                    XmlNode exists = FindNode(path);
                    if (exists == null)
                    {
                        // AppendChild returns the new element, so the walk continues beneath it
                        // without searching again.
                        node = node.AppendChild(xml.CreateElement(part));
                    }
                    else
                    {
                        node = exists;
                    }
                }
                if (node.Attributes["value"] == null)
                {
                    XmlAttribute attr = xml.CreateAttribute("value");
                    attr.Value = value;
                    node.Attributes.Append(attr);
                }
                else
                {
                    node.Attributes["value"].Value = value;
                }
            }
            catch
            {
                throw;
            }
        }

        public void SetUserValue(string key, string value)
        {
            SetValue(GetUserSectionName + "." + key, value);
        }

        public void SetCryptValue(string key, string value)
        {
            // Values are stored encrypted. GetCryptValue decrypts them when read back.
            SetValue(key, Crypt.Encrypt(value));
        }

        public void SetCryptUserValue(string key, string value)
        {
            SetValue(GetUserSectionName + "." + key, Crypt.Encrypt(value));
        }

        // защищенный метод, ищет узел в xmlRoot
        private XmlNode FindNode(string node)
        {
            bool success = false;
            try
            {
                XmlNode root = xmlRoot;
                string[] parts = node.Split(new char[] { '.' });
                foreach (string part in parts)
                {
                    success = false;
                    foreach (XmlNode r in root.ChildNodes)
                    {
                        if (r.Name.ToUpper() == part.ToUpper())
                        {
                            root = r;
                            success = true;
                            break;
                        }
                    }
                    if (!success) break;
                }

                return (success ? root : null);

            }
            catch
            {
                return null;
            }
        }
        
        // удаление ключа и всех его subkeys
        public void DelKey(string key)
        {
            try
            {
                XmlNode node = FindNode(key); // указатель на элемент
                // Removes the element and all its descendants from the in-memory document, without
                // reloading first, and saves. For a missing key the exception is swallowed and
                // nothing is saved.
                node.ParentNode.RemoveChild(node); // удаляем его и потомков
                xml.Save(extPath);
            }
            catch
            {
            }
        }

        #endregion

        // normal_pass

        #region

        // записывает в конфигурацию
        public void Save()
        {
            // Writes the whole configuration chosen in the constructor, including sections added
            // or removed since the last save.
            if (config != null) config.Save();
        }

        public void WriteCrypt(string section, string key, string value)
        {
            // Write(section, ...) changes the section in memory only, so Save is needed to persist
            // it.
            Write(section, key, Crypt.Encrypt(value));
            Save();
        }

        public void WriteSave(string section, string key, string value)
        {
            Write(section, key, value);
            Save();
        }

        // extern start
        // section используется как разделитель ненезависимых пользовательских настроек
        public void Write(string section, string key, string value)
        {
            try
            {

                ClientSettingsSection clientSection = ((ClientSettingsSection)config.Sections[section]); // читаем секцию
                if (clientSection == null) // если секция не существует - то создаем ее
                {
                    clientSection = new ClientSettingsSection();
                    clientSection.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
                    config.Sections.Add(section, clientSection);
                }

                SettingElement se = new SettingElement(key, SettingsSerializeAs.String);
                // The value is wrapped as <value>text</value>, the form Read(section, key) unwraps
                // through InnerText.
                XmlElement xe = new XmlDocument().CreateElement("value");
                xe.InnerText = value;
                se.Value.ValueXml = xe;
                clientSection.Settings.Add(se);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        // extern start
        // UserSectionName --> пользовательская секция
        public void WriteUser(string key, string value)
        {
            // Changes memory only; WriteUserSave or a later Save persists it.
            Write(GetUserSectionName, key, value);
        }

        // extern start
        // UserSectionName --> пользовательская секция
        public void WriteUserSave(string key, string value)
        {
            WriteSave(GetUserSectionName, key, value);
        }

        // записывает в конфигурационый файл
        public void Write(string key, string value)
        {
            try
            {
                // Adds the key if it is new and updates it otherwise, then saves immediately.
                if (config.AppSettings.Settings[key] == null) // если такого ключа не существует, его создаем
                {
                    config.AppSettings.Settings.Add(key, value);
                }
                else // если существует, то обновляем
                {
                    config.AppSettings.Settings[key].Value = value;
                }

                Save(); // записываем изменения на диск
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        // крипт запись
        public void WriteCrypt(string key, string value)
        {
            Write(key, Crypt.Encrypt(value));
            Save();
        }

        public void WriteUserCrypt(string key, string value)
        {
            WriteUser(key, Crypt.Encrypt(value)); 
            Save();
        }


        // returned values (read)


        public string ReadCrypt(string key)
        {
            // A missing key gives an empty string, which is what gets passed to Decrypt.
            return Crypt.Decrypt(Read(key));
        }

        // extern start
        public string ReadCrypt(string section, string key)
        {
            return Crypt.Decrypt(Read(section,key));
        }

        public string ReadUserCrypt(string key)
        {
            return Crypt.Decrypt(ReadUser(key));
        }

        //extern start
        public string Read(string section, string key)
        {
            try
            {
                // Returns an empty string, never null, for a missing section, a missing key or any
                // error.
                ClientSettingsSection clientSection = ((ClientSettingsSection)config.Sections[section]); //читаем секцию
                if (clientSection == null) return "";
                SettingElement elem = clientSection.Settings.Get(key);
                if (elem == null) return ""; else return elem.Value.ValueXml.InnerText;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return "";
            }
        }

        // extern start
        public string ReadUser(string key)
        {
            return Read(GetUserSectionName, key);
        }

        // чтение из конфигурационного файла
        public string Read(string key)
        {
            try
            {
                if (config.AppSettings.Settings[key] != null)
                {
                    return config.AppSettings.Settings[key].Value;
                }

                return "";
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return "";
            }
        }

        #endregion

        // delete key vale group
        #region

        // extern start
        public void Delete(string key)
        {
            try
            {
                if (config.AppSettings.Settings[key] != null)
                {
                    // The key is removed and saved only if it exists; a missing key changes
                    // nothing.
                    config.AppSettings.Settings.Remove(key);
                    Save();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

        }

        // удаление ключа внутри секции
        // extern start
        public void Delete(string section, string key)
        {
            try
            {
                ClientSettingsSection clientSection = ((ClientSettingsSection)config.Sections[section]); //читаем секцию
                if (clientSection != null)
                {
                   // Unlike Delete(key), the removal stays in memory until Save is called.
                   clientSection.Settings.Remove(clientSection.Settings.Get(key));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());   
            }
        }

        // extern start
        // удаляем секцию
        public void DeleteSection(string section)
        {
            try
            {
                ClientSettingsSection clientSection = ((ClientSettingsSection)config.Sections[section]); //читаем секцию
                if (clientSection != null)
                {
                    // Removal stays in memory until Save is called.
                    config.Sections.Remove(section);
                }
            }
            catch (Exception e)
            {
               Console.WriteLine(e.ToString());           
            }
        }

        #endregion

        #region  Properties

        // секционность пользовательских данных
        private string GetUserSectionName
        {
            get
            {
                // Built from the Windows domain and account names, so domain OFFICE and user admin
                // give users_OFFICE-admin. It serves as a client section name and as the first
                // segment of dotted XML keys.
                return "users_" + Environment.UserDomainName + "-" + Environment.UserName;
            }
        }

        // имя файла лог протокола
        public string LOG_FileName
        {
            get { return log_file_name; }
            set
            {
                log_file_name = value;
                // Updates both the cached field and the active store; the other setters below
                // follow the same pattern.
                WriteActConfig("log_file_name", "global.log.file.name", log_file_name);
            }
        }

        // директория для записи лог протоколов
        public string LOG_FilePath
        {
            get { return log_file_path; }
            set
            {
                log_file_path = value;
                WriteActConfig("log_file_path", "global.log.file.path", log_file_path);
            }
        }

        // дни хранения лог протокола
        public string LOG_FileDepth
        {
            get { return log_file_depth; }
            set
            {
                log_file_depth = value;
                WriteActConfig("log_file_depth", "global.log.file.depth", log_file_depth);
            }
        }

        public string SQL_ConnectString
        {
            get
            {
                // Returns null unless all parameters are present. For example, server S, database
                // D, uid U and password P give "server=S;database=D;uid=U;password=P;".
                if (SQL_ExistConnectParameters)
                {
                    return "server=" + sql_server + ";database=" + sql_database + ";uid=" + sql_uid + ";password=" + sql_password + ";";
                }
                else
                {
                    return null;
                }
            }
        }

        public bool SQL_ExistConnectParameters
        {
            get
            {
                // The password may be empty but not null; the other three parts must be non-empty.
                return (sql_server != null &&
                        sql_database != null &&
                        sql_uid != null &&
                        sql_password != null &&
                        sql_server != "" &&
                        sql_database != "" &&
                        sql_uid != "");
            }
        }



        public string SQL_User
        {
            get { return sql_uid; }
            set
            {
                sql_uid = value;
                WriteActConfig("sql_uid", "global.sql_connection.uid", sql_uid);
            }
        }

        public string SQL_Password
        {
            get { return sql_password; }
            set
            {
                sql_password = value;
                // The field holds plain text, and the store receives the encrypted form.
                WriteActConfig("sql_password", "global.sql_connection.password", Crypt.Encrypt(sql_password));
            }
        }

        public string SQL_Database
        {
            get { return sql_database; }
            set
            {
                sql_database = value;
                WriteActConfig("sql_database", "global.sql_connection.database", sql_database);
            }
        }

        public string SQL_Server
        {
            get { return sql_server; }
            set
            {
                sql_server = value;
                WriteActConfig("sql_server", "global.sql_connection.server", sql_server);
            }
        }

        /// <summary>
        /// 
        /// retrived from config file
        /// 
        /// </summary>

        public string MQ_Server
        {
            get { return mq_server; }
        }

        public string MQ_Name
        {
            get { return mq_name; }
        }

        #endregion

        #region Login

        /// <summary>
        /// Always uses the external XML store through GetValue and SetValue, whichever store is
        /// active for the other settings.
        /// </summary>
        public bool AutoLogin
        {
            get
            {
                bool result = false;
                // A missing or unparsable value is written back as False (which saves the file)
                // and false is returned, so reading this property can change the file. Values such
                // as "True" or "false" parse normally.
                string value = GetValue("global.login.auto_login");
                if (value == null) SetValue("global.login.auto_login", bool.FalseString);
                else if (!bool.TryParse(value, out result)) SetValue("global.login.auto_login", bool.FalseString);
                return result;
            }
            set
            {
                SetValue("global.login.auto_login", value.ToString());
            }
        }

        #endregion

        #region Log

        // to module_name (class_name) flags into by config file

        public Log.eDestination LogDestination(string module_name)
        {
            // Reads global.log.module_destination.<module> from the XML store. A missing or
            // non-numeric value is replaced by 255 and written back, so a module named SQL gets
            // global.log.module_destination.SQL = 255. Any exception leaves the result as none.
            Log.eDestination flags = Log.eDestination.none;
            try 
            { 
                int flags_enum_int = 0; 
                String key = "global.log.module_destination." + module_name.Trim(); 
                String value = GetValue(key);
                if (value == null) SetValue(key, (flags_enum_int = 255).ToString()); 
                else if (!int.TryParse(value, out flags_enum_int)) SetValue(key, (flags_enum_int = 255).ToString());

                // The integer is cast to the flags enum with no range check, so any stored number
                // is accepted.
                flags = (Log.eDestination)flags_enum_int;
            }
            catch 
            {
            }

            return flags;
        }


        #endregion

    }
}
