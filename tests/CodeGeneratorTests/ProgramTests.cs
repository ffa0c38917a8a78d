/*
 * Runs the built CodeGenerator program as a child process against one StandIn server and checks
 * the files it writes into a generated project. The constructor's run uses the data access layer
 * mode, creating and scaffolding the project. A later run in repository mode reuses that folder.
 * Another run points at a closed port and must report the scaffold failure without touching
 * earlier files. The fixture is shared by the class, so all tests read the same project folder.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Runs the built console generator as its users do, from a folder holding appsettings.json,
/// against the stand-in; the project it makes lies under generated/ so the package pins apply.
/// The first run (data access layer) is made once, the second run reuses its folder.
/// </summary>
public sealed class GeneratorRun : IDisposable
{
    public readonly StandIn StandIn = new();
    public readonly string Settings = Directory.CreateTempSubdirectory().FullName;
    public readonly string Project;
    /// <summary>
    /// Exit code and combined standard output and error of the constructor's run; tests read this
    /// instead of running the program again.
    /// </summary>
    public readonly (int ExitCode, string Output) FirstRun;

    public GeneratorRun()
    {
        // Eight hex characters of a new GUID keep folders of separate runs apart; ShopApp is the
        // project folder inside.
        string working = Path.Combine(StandIn.Root, "generated", "test-" + Guid.NewGuid().ToString("N")[..8]);
        Project = Path.Combine(working, "ShopApp");
        // In this $$ raw string single braces stay JSON and doubled ones interpolate the host and
        // folder. The first run passes no override, so the file's DalOrRepository of true applies.
        File.WriteAllText(Path.Combine(Settings, "appsettings.json"), $$"""
            {
              "DalOrRepository": true,
              "Database": { "Host": "{{StandIn.Host}}", "Name": "Shop", "User": "sa", "Pass": "pw" },
              "Project": { "Name": "ShopApp", "Framework": "net10.0", "WorkingDirectory": "{{working}}" },
              "Entity": { "Namespace": "ShopApp.Models", "OnConfiguring": true, "Pluralize": true, "Force": true }
            }
            """);
        FirstRun = Run(null);
    }

    public (int ExitCode, string Output) Run(string? dalOrRepository, string? host = null)
    {
        // BaseDirectory ends in a separator, as in .../bin/Debug/net10.0/; trimming it and taking
        // the parent folder's name gives Debug, so the program from the same build configuration
        // is started.
        string configuration = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/'))!);
        var start = new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(StandIn.Root, "src/bin", configuration, "net10.0/CodeGenerator.dll") },
            WorkingDirectory = Settings,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        // Overrides go only into this child's environment; Database__Host maps to the nested key
        // Database:Host.
        if (dalOrRepository != null)
            start.Environment["DalOrRepository"] = dalOrRepository;
        if (host != null)
            start.Environment["Database__Host"] = host;
        using var process = Process.Start(start)!;
        // Standard error is read asynchronously while standard output is read to its end, so
        // neither pipe can fill up and block the child.
        var error = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Error text is appended to the output, so assertions and failure messages also see what
        // the program wrote to standard error.
        return (process.ExitCode, output + error.Result);
    }

    public string Read(string path) => File.ReadAllText(Path.Combine(Project, path));

    public void Dispose()
    {
        StandIn.Dispose();
        // Deletes the random folder that holds the project, not only the project folder.
        Directory.Delete(Path.GetDirectoryName(Project)!, true);
        Directory.Delete(Settings, true);
    }
}

public class ProgramTests : IClassFixture<GeneratorRun>
{
    private readonly GeneratorRun run;

    public ProgramTests(GeneratorRun run) => this.run = run;

    [Fact]
    public void FirstRunMakesTheProjectScaffoldsAndWritesTheDataAccessLayer()
    {
        var (exitCode, output) = run.FirstRun;

        // The program's output is the failure message, so a failing run shows what it printed.
        Assert.True(exitCode == 0, output);
        Assert.Contains("Generate C# Source Code - Data Access Layer", output);
        Assert.Contains("Generate project and models success", output);
        string project = run.Read("ShopApp.csproj");
        foreach (var package in new[] { "Microsoft.EntityFrameworkCore.SqlServer", "Microsoft.EntityFrameworkCore.Design", "Dapper",
                     "FluentValidation", "Microsoft.AspNetCore.JsonPatch", "Microsoft.AspNetCore.Mvc.NewtonsoftJson" })
            Assert.Contains($"<PackageReference Include=\"{package}\"", project);
        Assert.Contains("public virtual DbSet<OrderLine> OrderLines { get; set; }", run.Read("Models/AppDbContext.cs"));
        Assert.Contains("public virtual Product Product { get; set; }", run.Read("Models/OrderLine.cs"));

        Assert.Contains("public static Customer SelectId(int id)", run.Read("BLL/CustomerBLL.cs"));
        string orderLines = run.Read("DAO/OrderLineDAO.cs");
        // OrderLine has a two-column key, so SelectId takes both parts and the lookup compares
        // both.
        Assert.Contains("public OrderLine SelectId(int orderId, int lineNumber)", orderLines);
        Assert.Contains("db.OrderLines.SingleOrDefault(rows => rows.OrderId == orderLine.OrderId && rows.LineNumber == orderLine.LineNumber)", orderLines);
        Assert.Contains("public double? Discount { get; set; }", run.Read("DTO/OrderLineDTO.cs"));
        Assert.Contains("public DateTime? BirthDate { get; set; }", run.Read("DTO/CustomerDTO.cs"));
        Assert.Contains("RuleFor(x => x.Name).NotNull().NotEmpty()", run.Read("Validator/CustomerValidator.cs"));
        Assert.Contains("protected AppDbContext db;", run.Read("DAO/BaseDAO.cs"));
    }

    [Fact]
    public void SecondRunGoesStraightToScaffoldingAndWritesTheRepositoryPattern()
    {
        // The string "false" overrides the file's DalOrRepository for this run only; the missing
        // creation message shows the existing project is reused.
        var (exitCode, output) = run.Run("false");

        Assert.True(exitCode == 0, output);
        Assert.Contains("Repository Pattern Unit of Work", output);
        Assert.DoesNotContain("was created successfully", output);
        Assert.Contains("public partial interface IOrderLineRepository : IGenericRepository<OrderLine>", run.Read("IRepository/IOrderLineRepository.cs"));
        Assert.Contains("public partial class ProductRepository : GenericRepository<Product>, IProductRepository", run.Read("Repository/ProductRepository.cs"));
        Assert.Contains("public partial class Customer : BaseEntity", run.Read("Entity/CustomerEntity.cs"));
        foreach (var file in new[] { "IRepository/IGenericRepository.cs", "Repository/GenericRepository.cs", "IRepository/IBaseEntity.cs",
                     "Repository/BaseEntity.cs", "IRepository/ISpCall.cs", "Repository/SpCall.cs", "IRepository/IUnitOfWork.cs" })
            Assert.True(File.Exists(Path.Combine(run.Project, file)), file);
        Assert.Contains("IProductRepository ProductRepository\n", run.Read("Repository/UnitOfWork.cs"));
        // Split yields one piece more than the number of matches, so subtracting one counts the
        // FindAsync calls, and exactly two are expected.
        Assert.Equal(2, run.Read("Repository/GenericRepository.cs").Split("_db.FindAsync(new object[] { id }, cancellationToken)").Length - 1);
        // the method's own connection is closed before the two lists are returned
        Assert.Equal(2, Regex.Matches(run.Read("Repository/SpCall.cs"), @"dbConnection\.Dispose\(\);\s*\}\s*if \(item1 != null").Count);
    }

    [Fact]
    public void FailedScaffoldShowsItsReasonAndWritesNoSourceFiles()
    {
        // Maps every source file outside obj and bin to its last write time, so any file rewritten
        // by a later run changes the map.
        Dictionary<string, DateTime> Written() => Directory.EnumerateFiles(run.Project, "*.cs", SearchOption.AllDirectories)
            .Where(file => !file.Contains("/obj/") && !file.Contains("/bin/")).ToDictionary(file => file, File.GetLastWriteTimeUtc);
        var written = Written();

        // The host,port form points at port 1 on the loopback address, where scaffolding is
        // expected to fail with a network error.
        var (exitCode, output) = run.Run("true", "127.0.0.1,1");

        // The program still exits with 0 and prints the scaffold tool's text after "Output : "
        // instead of an unhandled exception.
        Assert.Equal(0, exitCode);
        Assert.Matches(@"Output : (.|\n)*A network-related or instance-specific error occurred", output);
        Assert.DoesNotContain("Unhandled exception", output);
        Assert.DoesNotContain("Generate project and models success", output);
        Assert.Equal(written, Written());
    }
}
