/*
 * Checks that Configs.Load reads appsettings.json from the current directory, lets an environment
 * variable override a nested setting, and fills the static Config fields, with defaults taking the
 * place of empty values.
 */
using CodeGenerator;
using Xunit;

public class ConfigsTests
{
    [Fact]
    public void LoadReadsTheSettingsFileWithEnvironmentOverrides()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(folder, "appsettings.json"), """
            {
              "DalOrRepository": true, "VirtualGetterSetter": false, "Nullable": true,
              "Database": { "Host": "127.0.0.1,1433", "Name": "Shop", "User": "sa", "Pass": "pw" },
              "Project": { "Name": "ShopApp", "Namespace": "", "Template": "", "Framework": "net10.0" },
              "Entity": { "DataContext": { "NameSpace": "ShopApp.Data" } },
              "DataAccessLayer": { "DAO": "Dao", "BLL": "" }
            }
            """);
        string previous = Directory.GetCurrentDirectory();
        // Load finds the settings file through the current directory, so the directory is switched
        // here and restored in the finally block even when Load throws.
        Directory.SetCurrentDirectory(folder);
        // The double underscore maps to the nested key Database:Name, so the catalog in the
        // connection string becomes Other instead of Shop.
        Environment.SetEnvironmentVariable("Database__Name", "Other");
        try
        {
            Configs.Load();
        }
        finally
        {
            Environment.SetEnvironmentVariable("Database__Name", null);
            Directory.SetCurrentDirectory(previous);
        }

        Assert.StartsWith("Data Source=127.0.0.1,1433;Initial Catalog=Other;User ID=sa;Password=pw; App=ShopApp;", Config.Connection);
        Assert.True(Config.Nullable);
        Assert.False(Config.AddVirtualPropertyGetterSetter);
        Assert.True(Config.DalOrRepository);
        Assert.Equal("ShopApp", Config.ProjectNamespace);
        Assert.Equal("console", Config.ProjectTemplate);
        Assert.Equal("ShopApp.Data", Config.ScaffoldNamespace);
        Assert.Equal("Dao", Config.Dao);
        Assert.Equal("BLL", Config.Bll);
    }
}
