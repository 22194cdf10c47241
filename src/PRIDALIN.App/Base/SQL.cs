/*
 * Wraps one SqlConnection and the most recent SqlCommand to run text queries, test connectivity
 * and log users in. The connection string comes from Config or from the caller. Each query call
 * opens the shared connection if it is closed and closes it afterwards; GetData leaves that to the
 * returned reader. Login tests the connection, reads the user row through a stored procedure and
 * compares passwords, then fills the fields the user properties expose. Errors are logged through
 * Log using a destination read from Config under the runtime class name.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Threading;

namespace PRIDALIN.App.Base
{
    public class SQL
    {
        protected Config config; //ссылка на конфигурационный файл
        private SqlConnection con;
        /// <summary>
        /// Last command created by any query call. CancelCommand cancels whichever command this is
        /// at that moment.
        /// </summary>
        private SqlCommand cmd;

        //логинимся в базу
        private int user_id;
        private string user_name;
        protected Log log;
        private bool user_login = false;
        /// <summary>
        /// Starts at 255 with the Config constructor and at 0 with the other constructors; a
        /// successful Login replaces it.
        /// </summary>
        private int user_permissions;
        private string password;

        Log.eDestination log_destination = Log.eDestination.all;

        /// <summary>
        /// ConnectionTest(timeout) appends a Connect Timeout to this string, which changes it for
        /// every later connection.
        /// </summary>
        private string sql_connect_string;
        public int CommandTimeout = 60;
        /// <summary>
        /// Cleared at the start of GetData and ConnectionTest and set when they fail, so it
        /// describes only the latest of those calls.
        /// </summary>
        public Exception LastException = null;

        /// <summary>
        /// The handler may fill both values by reference; Login() then tries them once.
        /// </summary>
        public delegate void OnLoginParametersRequest(object source, ref string user_name, ref string password);
        public event OnLoginParametersRequest LoginParametersRequest;


        // загружает log_destination из конфига по имени класса
        public SQL(Config config, Log log)
        {
            // Read through the parameter before the field is assigned. The key uses the runtime
            // class name, so a subclass gets its own setting.
            log_destination = config.LogDestination(this.GetType().Name);
            this.config = config; // normal_config
            this.log = log;
            user_id = 0;
            user_name = "";
            user_permissions = 255;
            sql_connect_string = config.SQL_ConnectString;
        }

        public SQL(Log log, string connect_string)
        {
            // Without a Config there is no auto-login, and log_destination keeps its default of
            // all.
            config = null; //  config - normal config, передаем connect_string - extern config - приоритет  extern
            this.log = log;
            user_id = 0;
            user_name = "";
            sql_connect_string = connect_string;
        }

 
                
        /// <summary>
        /// Builds the same string format as Config.SQL_ConnectString from the four parts.
        /// </summary>
        public SQL(Log log, string sql_server, string sql_database, string sql_uid, string sql_password ) :
            this(log, "server=" + sql_server + ";database=" + sql_database + ";uid=" + sql_uid + ";password=" + sql_password + ";")
        {
        }




        public void LoadLogDestination(string module_name)
        {
            log_destination = config.LogDestination(module_name);
        }

        public void LoadLogDestination(Log.eDestination destination)
        {
            log_destination = destination;
        }


        #region login

        /*
        ----------------------------------------------------------------------------
        login  
        ----------------------------------------------------------------------------
        */

        // возвр: идентификатор (primary key) залогиненного пользователя
        public int UserID
        {
            get { return user_id; }
        }

        public string UserName
        {
            get { return user_name; }
        }

        public int UserPermissions
        {
            get { return user_permissions; }
        }

        public string UserPassword
        {
            get { return password; }
        }

        public bool UserValidLogin
        {
            get { return user_login; }
        }

        #endregion

        /*
        ----------------------------------------------------------------------------
        public methods 
        ----------------------------------------------------------------------------
        */

        public void CancelCommand()
        {
            // Runs Cancel on a separate thread and waits for it, so the caller blocks until Cancel
            // returns. Exceptions from Cancel are swallowed.
            Thread thread = new Thread(thread_cancel);
            thread.Start();
            thread.Join();
        }
        private void thread_cancel()
        {
           
            try
            {
                if(cmd != null) cmd.Cancel();
            }
            catch
            {
            }
        }

        //выполняет запрос
        public void ExecuteQuery(string sQuery)
        {
            try
            {
                // The connection is created once and reused; only its open state changes between
                // calls.
                if (con == null) con = new SqlConnection(sql_connect_string);
                if (con.State == System.Data.ConnectionState.Closed) con.Open();
                cmd = new SqlCommand(sQuery, con);
                cmd.CommandTimeout = CommandTimeout;
                int affected = cmd.ExecuteNonQuery();
                con.Close();
            }
            catch (Exception e)
            {
                con.Close();
                // A SqlException is passed on to the caller after the connection is closed; other
                // errors are only logged.
                if (e is SqlException)  throw e;
                log.Write(this.GetType().Name + " Executing query error. \n\t query:\t " + sQuery + "\n\t error:\t " + e.Message, Log.eCategory.Error, log_destination);
            }
        }

        // выполняет запрос (забирает сразу только 1 значение, нежели table)
        public object ExecuteScalar(string sQuery)
        {
            
            object iRetVal = null;
            try
            {
                if (con == null) con = new SqlConnection(sql_connect_string);
                if (con.State == System.Data.ConnectionState.Closed) con.Open();
                cmd = new SqlCommand(sQuery, con);
                cmd.CommandTimeout = CommandTimeout;
                // Returns the first column of the first row. An error is logged and gives null,
                // the same as an empty result.
                iRetVal = cmd.ExecuteScalar();
                con.Close();
            }
            catch (Exception e)
            {
                log.Write(this.GetType().Name + " Executing query error. \n\t query:\t " + sQuery + "\n\t error:\t " + e.Message, Log.eCategory.Error, log_destination);
                iRetVal = null;
                if (con.State == System.Data.ConnectionState.Open) con.Close();
            }
            return iRetVal;
        }

        // выполняет запрос, для получения таблиц
        public SqlDataReader GetData(string sQuery)
        {
            Log.eDestination flags = Log.eDestination.all;
            return GetData(sQuery, flags);
        }
        /// <summary>
        /// Returns null on error, with the cause kept in LastException and logged with the given
        /// destination.
        /// </summary>
        public SqlDataReader GetData(string sQuery, Log.eDestination flags)
        {
            SqlDataReader sqlReader = null;
            try
            {
                LastException = null;
                if (con == null) con = new SqlConnection(sql_connect_string);
                if (con.State == System.Data.ConnectionState.Closed) con.Open();
                cmd = new SqlCommand(sQuery, con);
                cmd.CommandTimeout = CommandTimeout;
                // CloseConnection ties the connection to the reader: it stays open until the
                // caller closes the returned reader.
                sqlReader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                LastException = e;
                log.Write(this, e.Message, Log.eCategory.Error, flags);
                if(con.State != System.Data.ConnectionState.Closed) con.Close();
                sqlReader = null;
            }

            return sqlReader;
        }

        // тест соединения с SQL сервером в потоке (для предотвращения зависаний при ОТСУТСТВИИ подключения)
        public bool ConnectionThreadTest(int timeout)
        {
            // Opens a separate connection on a background thread and waits at most timeout
            // milliseconds. If the open has not finished by then, false is returned while the
            // thread keeps running. The shared connection and string are not changed.
            try
            {
                Thread thread;
                bool connect_success = false;
                thread = new Thread(delegate()
                {
                    try
                    {
                        SqlConnection test_con = new SqlConnection(sql_connect_string);
                        // ClearPool discards pooled connections for this string, so the open below
                        // must reach the server instead of reusing a pooled connection.
                        SqlConnection.ClearPool(test_con);
                        if (test_con.State == System.Data.ConnectionState.Closed) test_con.Open();
                        test_con.Close();
                        connect_success = true;
                    }
                    catch { }
                });
                thread.IsBackground = true;
                thread.Start();
                thread.Join(timeout);
                return connect_success;
            }
            catch (Exception) {
                return false;
            }
        }

        // тест соединения с сервером
        // проверяет, есть ли соединение с SQL сервером (если ConnectTimeout = 30 (default), то при отсутствии подключения, проверка займет 30сек, чтобы избежать этого, используем поток, и join с таймаутом)
        public bool ConnectionTest(int timeout)
        {
            try
            {
                LastException = null;
                if (timeout != -1)
                {
                    // A timeout of 15 appends "Connect Timeout=15;" (seconds), and the string
                    // keeps it afterwards. Passing -1 leaves the string unchanged.
                    sql_connect_string += "Connect Timeout=" + timeout.ToString() + ";";
                }
                // Replaces the shared connection with a new one built from the current string.
                con = new SqlConnection(sql_connect_string);
                SqlConnection.ClearPool(con); // чиним: если внезапно упал сервер, и перезагрузился, при 3м переподключении, будет ошибка, т.к. в пуле уже есть открытое соединение. смотреть как отразится на скорости подключения
                if (con.State == System.Data.ConnectionState.Closed) con.Open();
                con.Close();
                return true;
            }
            catch (Exception e)
            {
                LastException = e;
                return false;
            }
        }
        public bool ConnectionTest()
        {
            return ConnectionTest(-1);
        }

        // логин - автологин - берется из конфигурации
        public virtual bool Login()
        {
            // Tries the last saved user and password when AutoLogin is set. If that fails or was
            // skipped, it asks the LoginParametersRequest handler once. With neither, it returns
            // false.
            String U = null;
            String P = null;
            bool R = false;

            if (config != null)
            {
                if (config.AutoLogin)
                {
                    U = config.GetValue("global.login.last_user");
                    // The saved password is stored encrypted and decrypted here before use.
                    P = Crypt.Decrypt(config.GetValue("global.login.last_pwd"));
                }
            }
            if (U != null && P != null)
            {
                R = Login(U, P);
            }
            if (!R && LoginParametersRequest != null)
            {
                LoginParametersRequest(this, ref U, ref P);
                // Values from the handler are tried even if they are left null; Login(name,
                // password) turns a null name into an empty one.
                if (Login(U, P)) R = true;
            }
            return R;
        }

        // аутентификация на sql сервере
        public bool Login(string name, string password)
        {
            // The result stays false when the connection test fails, when no row comes back, or
            // when the passwords differ.
            bool result = false;
            if (ConnectionTest())
            {
                // Single quotes in the name are doubled before it is passed to GetUserLogin, so
                // a'b is sent as 'a''b'.
                SqlDataReader Reader = GetData("GetUserLogin '" + (name == null ? "" : name.Replace("'", "''")) + "'");
                if (Reader != null && Reader.Read())
                {
                    string Passwd = Reader.GetString(Reader.GetOrdinal("password"));
                    this.password = password;
                    Passwd = Crypt.Decrypt(Passwd);

                    // On mismatch the kept password is cleared, and user_login keeps whatever
                    // value it had before.
                    if (password != Passwd)
                    {
                        this.password = "";
                        Reader.Close();
                        return false;
                    }
                    else
                    {
                        // The user fields change only on a match, taken from the id, permissions
                        // and cid columns of the first row.
                        user_login = true;
                        user_id = Reader.GetInt32(Reader.GetOrdinal("id"));
                        user_permissions = Reader.GetInt32(Reader.GetOrdinal("permissions"));
                        user_name = Reader.GetString(Reader.GetOrdinal("cid"));

                        Reader.Close();
                        Reader = null;
                        result = true;
                    }
                }
                else if (Reader != null) Reader.Close();
            }

            return result;
        }

        
    }
}
