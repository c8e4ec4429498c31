/*
 * Carries the connection string that registration reads from configuration.
 */
namespace GALREVAN.Dictionary.Keywords.Db.Configs
{
    public class KeywordDbSettings
    {
        public string ConnectionString { get; set; }
    }
}
