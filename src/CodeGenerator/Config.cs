/*
 * Holds every generator setting in static properties and fills them from appsettings.json plus
 * environment variables. Config carries defaults in its initializers, and Configs.Load overwrites
 * them once at startup, so Load must run before any other code reads Config. Most string settings
 * keep their initializer when the configured value is null or empty. Boolean settings and a few
 * strings are taken exactly as read. Load also derives some values from others, such as the
 * connection string and namespaces from the project name, so the order of assignments inside it
 * matters.
 */
using System;
using System.IO;
using Microsoft.Extensions.Configuration;

namespace CodeGenerator
{
    /// <summary>
    /// Process-wide settings. Every property is static and mutable, so all readers see whatever
    /// Configs.Load last wrote.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Chooses the output style: true generates the BLL/DAO/DTO/Validator layer and false the
        /// repository and unit-of-work files. Configs.Load replaces this initializer with false
        /// when the key is absent, because GetValue&lt;bool&gt; returns default(bool).
        /// </summary>
        public static bool DalOrRepository { get; set; } = true; // true / false
        public static bool AddVirtualPropertyGetterSetter { get; set; } = false; // true / false

        public static bool Nullable { get; set; } = false; // true / false

        /// <summary>
        /// Database connection parts from the Database section; Load combines these four into
        /// Connection.
        /// </summary>
        public static string Server { get; set; }
        public static string Database { get; set; }
        public static string User { get; set; }
        public static string Pass { get; set; }
        public static string Connection { get; set; }

        /*
        PROJECT
        */
        public static string ProjectName { get; set; }
        public static string ProjectNamespace { get; set; }
        public static string ProjectTemplate { get; set; } = "console";
        public static string ProjectLanguage { get; set; } = "C#";
        /// <summary>
        /// Program compares this value as exact text when deciding on --no-onconfiguring, so only
        /// "net6.0" and "net7.0" enable that flag.
        /// </summary>
        public static string ProjectFramework { get; set; } = "net7.0"; // net3.1/net5.0/net6.0/net7.0
        /// <summary>
        /// Defaults to a GeneratedCode folder on the current user's desktop; the project itself
        /// goes into a subfolder named after ProjectName.
        /// </summary>
        public static string ProjectWorkingPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "GeneratedCode");

        /*
        SCAFFOLD DATABASE
        */
        public static string ScaffoldDataContextName { get; set; } = "AppDbContext"; // --context
        /// <summary>
        /// Has no initializer; Load sets it to ProjectName when the configured value is empty.
        /// </summary>
        public static string ScaffoldDataContextNamespace { get; set; } // --context-namespace
        public static string ScaffoldDataContextPath { get; set; } = "Models"; // --context-dir
        /// <summary>
        /// Passed as --namespace only when non-empty. Load fills it from Entity:Namespace or,
        /// failing that, from the raw Entity:DataContext:NameSpace entry.
        /// </summary>
        public static string ScaffoldNamespace { get; set; }
        public static string ScaffoldOutputPath { get; set; } = "Models";
        public static string ScaffoldSchemaName { get; set; } // --schema
        public static string ScaffoldTableName { get; set; } // --table
        /// <summary>
        /// Program turns OnConfiguring and Pluralize into --no-* flags when they are false, and the
        /// other three into flags when they are true.
        /// </summary>
        public static bool ScaffoldOnConfiguring { set; get; }
        public static bool ScaffoldPluralize { set; get; }
        public static bool ScaffoldUseDataAnnotations { set; get; }
        public static bool ScaffoldForce { set; get; }
        public static bool ScaffoldUseDatabaseName { set; get; }

        /*
        REPOSITORY PATTERN
        */
        public static string Repository { get; set; } = "Repository";
        /// <summary>
        /// Used as subfolder names under the project folder in repository mode.
        /// </summary>
        public static string IRepository { get; set; } = "IRepository";
        public static string Entity { get; set; } = "Entity";

        /*
        DATA ACCESS LAYER
        */
        public static string Dao { get; set; } = "DAO";
        /// <summary>
        /// Each of these names a subfolder under the project folder in DAL mode.
        /// </summary>
        public static string Bll { get; set; } = "BLL";
        public static string Dto { get; set; } = "DTO";
        public static string Validator { get; set; } = "Validator";
    }

    /// <summary>
    /// Exposes only the static Load, which copies configuration into Config.
    /// </summary>
    public class Configs
    {
        /// <summary>
        /// Builds configuration from appsettings.json in the current directory, then environment
        /// variables, which override JSON keys of the same name because later sources win. The file
        /// is required, so a missing appsettings.json makes Build throw. Values are copied once, so
        /// a reloaded file does not reach Config unless Load runs again.
        /// </summary>
        public static void Load()
        {
            /*
            Load appsettings.json file
            */
            var config = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                .AddEnvironmentVariables()
                .Build();

            // GetValue<bool> gives false for a missing key, so these three never keep their
            // initializers. Text that is not a boolean makes the conversion throw.
            Config.DalOrRepository = config.GetValue<bool>("DalOrRepository");
            Config.AddVirtualPropertyGetterSetter = config.GetValue<bool>("VirtualGetterSetter");
            Config.Nullable = config.GetValue<bool>("Nullable");

            Config.Server = config.GetValue<string>("Database:Host");
            Config.Database = config.GetValue<string>("Database:Name");
            Config.User = config.GetValue<string>("Database:User");
            Config.Pass = config.GetValue<string>("Database:Pass");
            // ProjectName is read before Connection and the namespaces because both use it.
            Config.ProjectName = config.GetValue<string>("Project:Name");
            // Built from the values just read, and a null part becomes empty text. For example,
            // Host "db1" and Name "Shop" give "Data Source=db1;Initial Catalog=Shop;..." with App
            // set to the project name.
            Config.Connection = $"Data Source={Config.Server};Initial Catalog={Config.Database};User ID={Config.User};Password={Config.Pass}; " +
                $"App={Config.ProjectName};TrustServerCertificate=True;MultipleActiveResultSets=true;";

            // An empty or missing namespace falls back to ProjectName; for example, Name "Shop"
            // with no Namespace gives "Shop". The entries below fall back to their initializers
            // instead.
            Config.ProjectNamespace = string.IsNullOrEmpty(config.GetValue<string>("Project:Namespace"))
                ? Config.ProjectName : config.GetValue<string>("Project:Namespace");
            Config.ProjectTemplate = string.IsNullOrEmpty(config.GetValue<string>("Project:Template"))
                ? Config.ProjectTemplate : config.GetValue<string>("Project:Template");
            Config.ProjectLanguage = string.IsNullOrEmpty(config.GetValue<string>("Project:Language"))
                ? Config.ProjectLanguage : config.GetValue<string>("Project:Language");
            Config.ProjectFramework = string.IsNullOrEmpty(config.GetValue<string>("Project:Framework"))
                ? Config.ProjectFramework : config.GetValue<string>("Project:Framework");
            Config.ProjectWorkingPath = string.IsNullOrEmpty(config.GetValue<string>("Project:WorkingDirectory"))
                ? Config.ProjectWorkingPath : config.GetValue<string>("Project:WorkingDirectory");

            Config.ScaffoldDataContextName = string.IsNullOrEmpty(config.GetValue<string>("Entity:DataContext:Name"))
                ? Config.ScaffoldDataContextName : config.GetValue<string>("Entity:DataContext:Name");
            // Falls back to ProjectName, not to a default of its own.
            Config.ScaffoldDataContextNamespace = string.IsNullOrEmpty(config.GetValue<string>("Entity:DataContext:NameSpace"))
                ? Config.ProjectName : config.GetValue<string>("Entity:DataContext:NameSpace");
            Config.ScaffoldDataContextPath = string.IsNullOrEmpty(config.GetValue<string>("Entity:DataContext:Path"))
                ? Config.ScaffoldDataContextPath : config.GetValue<string>("Entity:DataContext:Path");
            // Falls back to the raw Entity:DataContext:NameSpace entry rather than the
            // ProjectName-based value set above. With both entries empty, it stays null or empty
            // and Program omits --namespace.
            Config.ScaffoldNamespace = string.IsNullOrEmpty(config.GetValue<string>("Entity:Namespace"))
                ? config.GetValue<string>("Entity:DataContext:NameSpace")
                : config.GetValue<string>("Entity:Namespace");
            Config.ScaffoldOutputPath = string.IsNullOrEmpty(config.GetValue<string>("Entity:OutputDirectory"))
                ? Config.ScaffoldOutputPath : config.GetValue<string>("Entity:OutputDirectory");
            // The schema and table filters have no fallback; null or empty means the scaffold
            // command gets no --schema or --table option.
            Config.ScaffoldSchemaName = config.GetValue<string>("Entity:SchemaName");
            Config.ScaffoldTableName = config.GetValue<string>("Entity:TableName");
            // Missing keys give false here, which Program turns into --no-onconfiguring (for
            // net6.0 or net7.0 only) and --no-pluralize.
            Config.ScaffoldOnConfiguring = config.GetValue<bool>("Entity:OnConfiguring");
            Config.ScaffoldPluralize = config.GetValue<bool>("Entity:Pluralize");
            Config.ScaffoldUseDataAnnotations = config.GetValue<bool>("Entity:UseDataAnnotations");
            Config.ScaffoldForce = config.GetValue<bool>("Entity:Force");
            Config.ScaffoldUseDatabaseName = config.GetValue<bool>("Entity:UseDatabaseName");

            // Layer and folder names keep their initializers when the entry is empty; for example,
            // no RepositoryPattern:Repository entry leaves "Repository".
            Config.Repository = string.IsNullOrEmpty(config.GetValue<string>("RepositoryPattern:Repository"))
                ? Config.Repository : config.GetValue<string>("RepositoryPattern:Repository");
            Config.IRepository = string.IsNullOrEmpty(config.GetValue<string>("RepositoryPattern:IRepository"))
                ? Config.IRepository : config.GetValue<string>("RepositoryPattern:IRepository");
            Config.Entity = string.IsNullOrEmpty(config.GetValue<string>("RepositoryPattern:Entity"))
                ? Config.Entity : config.GetValue<string>("RepositoryPattern:Entity");

            Config.Dao = string.IsNullOrEmpty(config.GetValue<string>("DataAccessLayer:DAO")) 
                ? Config.Dao : config.GetValue<string>("DataAccessLayer:DAO");
            Config.Bll = string.IsNullOrEmpty(config.GetValue<string>("DataAccessLayer:BLL"))
                ? Config.Bll : config.GetValue<string>("DataAccessLayer:BLL");
            Config.Dto = string.IsNullOrEmpty(config.GetValue<string>("DataAccessLayer:DTO"))
                ? Config.Dto : config.GetValue<string>("DataAccessLayer:DTO");
            Config.Validator = string.IsNullOrEmpty(config.GetValue<string>("DataAccessLayer:Validator"))
                ? Config.Validator : config.GetValue<string>("DataAccessLayer:Validator");
        }
    }
}
