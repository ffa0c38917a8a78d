/*
 * Loads settings, creates and prepares a .NET project, scaffolds an EF Core model into it, and
 * then writes generated source files. Main calls Configs.Load first, prints a banner, ensures the
 * working folder exists and blocks on cliDotNet. Only an exit code of 0 from cliDotNet lets
 * GenerateSourceCode run. cliDotNet runs dotnet commands through CliWrap: it creates the project
 * and adds packages only when the .csproj is missing, then runs the scaffold. GenerateSourceCode
 * reads table and view definitions through Generate and writes either the DAL set or the
 * repository set of files, as Config.DalOrRepository selects.
 */
using CliWrap;
using CliWrap.Buffered;
using CodeGenerator;
using Humanizer;
using Microsoft.Extensions.Configuration;

internal class Program
{
    /// <summary>
    /// The local functions are declared first but run only after the setup below. Execution order
    /// is Load, banner, CheckDirectory, cliDotNet, then GenerateSourceCode.
    /// </summary>
    private static void Main(string[] args)
    {

        /*
        PROCESSING...
        */

        void CheckDirectory(string path)
        {
            // The early return skips creation for an existing folder. Directory.CreateDirectory
            // also creates missing parent folders, so a nested ProjectWorkingPath works.
            if (Directory.Exists(path)) return;

            Directory.CreateDirectory(path);
        }

        void GenerateSourceCode()
        {
            // Each table or view gets its own set of files. Field definitions are fetched once per
            // entry and shared by all four DAL generators, while the repository generators take
            // only the table.
            List<TableViewDefinition> lstTable = Generate.GetAllTablesAndViews();
            foreach (var t in lstTable)
            {
                List<SchemaDefinition> lstField = Generate.FieldDefinitions(t);

                // Each DAL output goes to ProjectWorkingPath/ProjectName/<layer name>, and the
                // same layer name is passed as the last argument to ClassFile.
                if (Config.DalOrRepository == true)
                {
                    string fileBll = Generate.Bll(lstField, t);
                    Generate.ClassFile(fileBll, t, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Bll), "", Config.Bll);

                    string fileDao = Generate.Dao(lstField, t);
                    Generate.ClassFile(fileDao, t, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Dao), "", Config.Dao);

                    string fileDto = Generate.Dto(lstField, t);
                    Generate.ClassFile(fileDto, t, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Dto), "", Config.Dto);

                    string fileValidator = Generate.Validator(lstField, t);
                    Generate.ClassFile(fileValidator, t, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Validator), "", Config.Validator);
                }
                else
                {
                    // Repository mode passes "I" as the fourth argument for the interface and ""
                    // for the class. Both calls pass Config.Repository as the last argument, while
                    // the entity uses Config.Entity.
                    string fileIRepository = Generate.ITableRepository(t);
                    Generate.ClassFile(fileIRepository, t, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.IRepository), "I", Config.Repository);

                    string fileRepository = Generate.TableRepository(t);
                    Generate.ClassFile(fileRepository, t, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Repository), "", Config.Repository);

                    string fileEntity = Generate.EntityRepository(t);
                    Generate.ClassFile(fileEntity, t, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Entity), "", Config.Entity);
                }
            }

            // After the loop, shared base types are written once, each with a TableViewDefinition
            // that carries only a name. This lets ClassFile write files that belong to no table.
            if (Config.DalOrRepository)
            {
                // Generate Base.cs
                Generate.ClassFile(Generate.BaseDao(), new TableViewDefinition
                {
                    TableViewName = "Base"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Dao), "", Config.Dao);
            }
            else
            {
                // Generate IGenericRepository.cs
                Generate.ClassFile(Generate.IRepository(), new TableViewDefinition
                {
                    TableViewName = "IGenericRepository"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.IRepository), "", "");

                // Generate GenericRepository.cs
                Generate.ClassFile(Generate.Repository(), new TableViewDefinition
                {
                    TableViewName = "GenericRepository"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Repository), "", "");

                // Generate IBaseEntity.cs
                Generate.ClassFile(Generate.IBaseEntity(), new TableViewDefinition
                {
                    TableViewName = "IBaseEntity"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.IRepository), "", "");

                // Generate BaseEntity.cs
                Generate.ClassFile(Generate.BaseEntity(), new TableViewDefinition
                {
                    TableViewName = "BaseEntity"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Repository), "", "");

                // Generate ISpCall.cs
                Generate.ClassFile(Generate.ISpCall(), new TableViewDefinition
                {
                    TableViewName = "ISpCall"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.IRepository), "", "");

                // Generate SpCall.cs
                Generate.ClassFile(Generate.SpCall(), new TableViewDefinition
                {
                    TableViewName = "SpCall"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Repository), "", "");

                // Generate IUnitOfWork.cs
                Generate.ClassFile(Generate.IUnitOfWork(), new TableViewDefinition
                {
                    TableViewName = "IUnitOfWork"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.IRepository), "", "");

                // Generate UnitOfWork.cs
                Generate.ClassFile(Generate.UnitOfWork(), new TableViewDefinition
                {
                    TableViewName = "UnitOfWork"
                }, Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.Repository), "", "");
            }

            // Reached only after every file call returns. The three-second pause keeps the message
            // on screen before Main ends.
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine("Generate project and models success");
            Console.ResetColor();
            Thread.Sleep(3000);
        }

        /*
        SET UP CONSOLE APPLICATION..
        */

        Console.Title = "C# Source Code Generator";

        // Must run first, because the banner, the paths and every command below read Config, and
        // ProjectName is null until now.
        Configs.Load();

        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine("C# Source Code Generator");
        Console.WriteLine("Author  : Jane Doe");
        Console.WriteLine("Website : https://codegen.example");
        Console.WriteLine("");

        // The banner reflects ProjectLanguage and the mode chosen by DalOrRepository.
        string strInfo = $"Generate {Config.ProjectLanguage} Source Code";
        if (Config.DalOrRepository == false)
            Console.WriteLine(strInfo + " - Repository Pattern Unit of Work");
        else
            Console.WriteLine(strInfo + " - Data Access Layer");

        Console.WriteLine("");
        Console.WriteLine("Prosess start...");
        Console.WriteLine("");
        Console.ResetColor();
        // Pauses three seconds before any work starts.
        Thread.Sleep(3000);

        // The working folder must exist because dotnet new runs with it as its working directory.
        // The .Result call below blocks Main until cliDotNet finishes, and rethrows any exception
        // wrapped in an AggregateException.
        CheckDirectory(Config.ProjectWorkingPath);

        /*
        PROCESS RUNNING PROJECT....
        */
        if (cliDotNet().Result == 0)
            GenerateSourceCode();
    }

    /// <summary>
    /// Returns the first non-zero exit code from the setup commands, otherwise the scaffold
    /// command's exit code. WithValidation(None) on each call stops CliWrap from throwing on a
    /// non-zero exit, so failures surface only through these return values.
    /// </summary>
    internal static async Task<int> cliDotNet()
    {
        // Project setup runs only when the project file is absent, for example
        // GeneratedCode/Shop/Shop.csproj for ProjectName "Shop". On later runs, control goes
        // straight to scaffolding.
        if (!File.Exists(Path.Combine(Config.ProjectWorkingPath, Config.ProjectName, Config.ProjectName + ".csproj")))
        {
            // DOTNET NEW
            string[] dotNetNewProject = { "new", Config.ProjectTemplate,
                     "--language", Config.ProjectLanguage,
                     "--framework", Config.ProjectFramework,
                     "--name", Config.ProjectName };

            // Runs in ProjectWorkingPath. dotnet new with --name and no output option creates a
            // folder of that name, which the following commands use as their working directory.
            // Each option and value is a separate array element, so CliWrap escapes them one by
            // one. Only standard output is printed.
            BufferedCommandResult resultProject = await Cli.Wrap("dotnet")
                .WithArguments(dotNetNewProject)
                .WithWorkingDirectory(Config.ProjectWorkingPath)
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();

            // Get output text
            Console.WriteLine($"Output : {resultProject.StandardOutput}");
            // Any failing step stops setup and returns its exit code, which keeps Main from
            // generating files.
            if (resultProject.ExitCode != 0) return resultProject.ExitCode;

            // Install NuGet packages
            BufferedCommandResult resultNugetPackage1 = await Cli.Wrap("dotnet")
                .WithArguments($"add package Microsoft.EntityFrameworkCore.SqlServer")
                .WithWorkingDirectory(Path.Combine(Config.ProjectWorkingPath, Config.ProjectName))
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();

            // Packages are added one at a time in the project folder. Each one is checked the same
            // way before the next starts.
            Console.WriteLine($"Output : {resultNugetPackage1.StandardOutput}");
            if (resultNugetPackage1.ExitCode != 0) return resultNugetPackage1.ExitCode;

            BufferedCommandResult resultNugetPackage2 = await Cli.Wrap("dotnet")
                .WithArguments($"add package Microsoft.EntityFrameworkCore.Design")
                .WithWorkingDirectory(Path.Combine(Config.ProjectWorkingPath, Config.ProjectName))
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();

            Console.WriteLine($"Output : {resultNugetPackage2.StandardOutput}");
            if (resultNugetPackage2.ExitCode != 0) return resultNugetPackage2.ExitCode;

            BufferedCommandResult resultNugetPackage3 = await Cli.Wrap("dotnet")
                .WithArguments($"add package Dapper")
                .WithWorkingDirectory(Path.Combine(Config.ProjectWorkingPath, Config.ProjectName))
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();

            Console.WriteLine($"Output : {resultNugetPackage3.StandardOutput}");
            if (resultNugetPackage3.ExitCode != 0) return resultNugetPackage3.ExitCode;

            BufferedCommandResult resultNugetPackage4 = await Cli.Wrap("dotnet")
                .WithArguments($"add package FluentValidation")
                .WithWorkingDirectory(Path.Combine(Config.ProjectWorkingPath, Config.ProjectName))
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();

            Console.WriteLine($"Output : {resultNugetPackage4.StandardOutput}");
            if (resultNugetPackage4.ExitCode != 0) return resultNugetPackage4.ExitCode;

            BufferedCommandResult resultNugetPackage5 = await Cli.Wrap("dotnet")
                .WithArguments($"add package Microsoft.AspNetCore.JsonPatch")
                .WithWorkingDirectory(Path.Combine(Config.ProjectWorkingPath, Config.ProjectName))
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();

            Console.WriteLine($"Output : {resultNugetPackage5.StandardOutput}");
            if (resultNugetPackage5.ExitCode != 0) return resultNugetPackage5.ExitCode;

            BufferedCommandResult resultNugetPackage6 = await Cli.Wrap("dotnet")
                .WithArguments($"add package Microsoft.AspNetCore.Mvc.NewtonsoftJson")
                .WithWorkingDirectory(Path.Combine(Config.ProjectWorkingPath, Config.ProjectName))
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync();

            Console.WriteLine($"Output : {resultNugetPackage6.StandardOutput}");
            // Once the last package succeeds, control falls through to the scaffold.
            if (resultNugetPackage6.ExitCode != 0) return resultNugetPackage6.ExitCode;
        }

        // Scaffold arguments start with the connection string and the provider. Because this is a
        // list, each element is escaped separately, so the connection string, with its spaces and
        // semicolons, arrives as one argument.
        List<string> stringArgument = new List<string> { "ef", "dbcontext", "scaffold",
            Config.Connection,
            "Microsoft.EntityFrameworkCore.SqlServer" };

        // Each option is added only when its setting is non-empty. For example, ScaffoldTableName
        // "Orders" adds --table Orders, and null adds nothing.
        if (!string.IsNullOrEmpty(Config.ScaffoldDataContextName))
            stringArgument.AddRange(new[] { "--context", Config.ScaffoldDataContextName });

        if (!string.IsNullOrEmpty(Config.ScaffoldDataContextNamespace))
            stringArgument.AddRange(new[] { "--context-namespace", Config.ScaffoldDataContextNamespace });

        if (!string.IsNullOrEmpty(Config.ScaffoldDataContextPath))
            stringArgument.AddRange(new[] { "--context-dir", Config.ScaffoldDataContextPath });

        if (!string.IsNullOrEmpty(Config.ScaffoldNamespace))
            stringArgument.AddRange(new[] { "--namespace", Config.ScaffoldNamespace });

        if (!string.IsNullOrEmpty(Config.ScaffoldOutputPath))
            stringArgument.AddRange(new[] { "--output-dir", Config.ScaffoldOutputPath });

        if (!string.IsNullOrEmpty(Config.ScaffoldSchemaName))
            stringArgument.AddRange(new[] { "--schema", Config.ScaffoldSchemaName });

        if (!string.IsNullOrEmpty(Config.ScaffoldTableName))
            stringArgument.AddRange(new[] { "--table", Config.ScaffoldTableName });

        // --no-onconfiguring is added only when OnConfiguring is off and the framework text is
        // exactly net6.0 or net7.0. Any other value, such as net5.0, leaves the flag out.
        if (Config.ScaffoldOnConfiguring == false)
        {
            if (Config.ProjectFramework == "net6.0" || Config.ProjectFramework == "net7.0")
                stringArgument.Add("--no-onconfiguring");
        }

        // This flag is inverted: false adds --no-pluralize, whereas the three below are added when
        // their setting is true.
        if (Config.ScaffoldPluralize == false)
            stringArgument.Add("--no-pluralize");

        if (Config.ScaffoldUseDataAnnotations)
            stringArgument.Add("--data-annotations");

        if (Config.ScaffoldUseDatabaseName)
            stringArgument.Add("--use-database-names");

        // --force lets scaffolding overwrite the files from an earlier run; without it, existing
        // files make the command fail.
        if (Config.ScaffoldForce)
            stringArgument.Add("--force");

        // Run dotnet command
        BufferedCommandResult result = await Cli.Wrap("dotnet")
            .WithArguments(stringArgument)
            .WithWorkingDirectory(Path.Combine(Config.ProjectWorkingPath, Config.ProjectName))
            .WithValidation(CommandResultValidation.None)
            .ExecuteBufferedAsync();

        // Get output text
        Console.WriteLine($"Output : {result.StandardOutput}");
        // Main compares this exit code with 0 before generating source files. The scaffold runs in
        // the project folder so that dotnet ef finds the .csproj there.
        return result.ExitCode;
    }
}
