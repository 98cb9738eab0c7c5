 
/*
 * Builds the SQL Server connection string used by the data services by decrypting the password app
 * setting with this class's key and putting it in front of the ResourcesConnStr string.
 */
namespace RecordDataService
{
    public class Config
    {
      public  static readonly byte[] defaultKey ={ 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 };
      
      public static string  getConnectionString()
        { 
            string password=EncryptString.Decrypt(System.Configuration.ConfigurationManager.AppSettings["password"],defaultKey);
            string connent = System.Configuration.ConfigurationManager.ConnectionStrings["ResourcesConnStr"].ToString();
            // Example: a decrypted password p and a stored string Data Source=db give "Password =
            // p;Data Source=db".
            return string.Format("Password = {0};{1}",password,connent);
        }
      /// <summary>
      /// Produces the hex text the password app setting must hold, because it uses the same key
      /// getConnectionString decrypts with.
      /// </summary>
      public static string getEncryptConnectionSql(string value)
      {
          return EncryptString.Encrypt(value, defaultKey);
      }
    }
}
