/*
 * Creates the shared configuration, log and SQL objects, building Config first because SQL reads
 * its connection settings from it.
 */
namespace PRIDALIN.App.Base
{
    /// <summary>
    /// Zaklad aplikace: konfigurace, protokol a SQL
    /// </summary>
    public class Base
    {
        public Config config;
        public Log log;
        public SQL sql;

        public Base()
        {
            config = new Config();
            log = new Log();
            sql = new SQL(config, log);
        }
    }
}
