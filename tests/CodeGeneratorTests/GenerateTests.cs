/*
 * Runs the Generate methods that read the schema against one StandIn server shared by the class,
 * and runs the Bll and Dao text builders on hand-made columns. Parallel test runs are turned off
 * for the whole assembly because these tests change the static Config fields and, elsewhere, the
 * current directory.
 */
using CodeGenerator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GenerateTests : IClassFixture<StandIn>
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the connection string is rebuilt from the
    /// shared StandIn before every test, which also drops the pool suffix that one test appends.
    /// </summary>
    public GenerateTests(StandIn standIn)
    {
        Config.Database = "Shop";
        Config.Connection = $"Data Source={standIn.Host};Initial Catalog=Shop;User ID=sa;Password=x;App=Tests;TrustServerCertificate=True;MultipleActiveResultSets=true;";
    }

    [Fact]
    public void TablesComeBackInSchemaThenNameOrderWithTheirCatalog()
    {
        var tables = Generate.GetAllTablesAndViews();

        // Names are expected in sorted order, so the order of this array is part of the check.
        Assert.Equal(new[] { "Customer", "OrderLine", "Product" }, tables.Select(t => t.TableViewName));
        Assert.All(tables, t => Assert.Equal(("Shop", "dbo", 1), (t.CatalogName, t.SchemaName, t.IsTable)));
    }

    [Fact]
    public void ColumnsComeBackWithKeyNullabilityAndType()
    {
        var columns = Generate.FieldDefinitions(new TableViewDefinition { CatalogName = "Shop", SchemaName = "dbo", TableViewName = "OrderLine" });

        // Each entry is name, data type, nullability text and key type; columns outside the key
        // have an empty key type, which leaves the trailing space.
        Assert.Equal(
            new[] { "OrderId int NO PRIMARY KEY", "LineNumber int NO PRIMARY KEY", "ProductId int NO ", "Quantity int NO ", "Discount float YES ", "Note nvarchar YES " },
            columns.Select(c => $"{c.ColumnName} {c.DataType} {c.IsNullable} {c.KeyType}"));
    }

    [Fact]
    public void ReadingEveryTableKeepsNoConnectionOpen()
    {
        // With a pool of one connection and a three-second timeout, a connection left open by one
        // FieldDefinitions call makes the next call wait and fail.
        Config.Connection += "Max Pool Size=1;Connect Timeout=3;";

        foreach (var table in Generate.GetAllTablesAndViews())
            Assert.NotEmpty(Generate.FieldDefinitions(table));
    }

    [Fact]
    public void UnknownTableGivesNoColumns()
    {
        Assert.Empty(Generate.FieldDefinitions(new TableViewDefinition { CatalogName = "Shop", SchemaName = "dbo", TableViewName = "Missing" }));
        // Customer exists, but not in catalog Other, so the catalog is part of the lookup.
        Assert.Empty(Generate.FieldDefinitions(new TableViewDefinition { CatalogName = "Other", SchemaName = "dbo", TableViewName = "Customer" }));
    }
}

public class GenerateKeysTests
{
    /// <summary>
    /// Builds a non-null int column; without a key type it belongs to no key.
    /// </summary>
    private static SchemaDefinition Column(string name, string? keyType = null) =>
        new() { ColumnName = name, IsNullable = "NO", DataType = "int", KeyType = keyType };

    [Fact]
    public void TableWithoutKeyGetsNoKeyBasedMembers()
    {
        var columns = new List<SchemaDefinition> { Column("Total"), Column("Count") };
        var view = new TableViewDefinition { TableViewName = "Summary" };

        string bll = Generate.Bll(columns, view), dao = Generate.Dao(columns, view);

        // With no PRIMARY KEY column there is no id to select, update or delete by, so those
        // members must be absent while Insert and Select remain.
        foreach (var member in new[] { "SelectId(", "Update(", "UpdatePatch(", "Delete(" })
        {
            Assert.DoesNotContain(member, bll);
            Assert.DoesNotContain(member, dao);
        }
        Assert.Contains("public static Summary Insert(Summary data)", bll);
        Assert.Contains("public List<Summary> Select()", dao);
    }

    [Fact]
    public void DaoNamesTheDtoAfterThePluralTable()
    {
        var columns = new List<SchemaDefinition> { Column("OrderId", "PRIMARY KEY") };

        string dao = Generate.Dao(columns, new TableViewDefinition { TableViewName = "Orders" });

        Assert.Contains("public List<OrdersDTO> SelectDTO(SearchOrdersDTO search)", dao);
        // The DTO keeps the table name Orders as given rather than a singular form.
        Assert.DoesNotContain("OrderDTO", dao);
    }
}
