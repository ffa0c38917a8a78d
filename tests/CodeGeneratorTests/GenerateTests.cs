using CodeGenerator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GenerateTests : IClassFixture<StandIn>
{
    public GenerateTests(StandIn standIn)
    {
        Config.Database = "Shop";
        Config.Connection = $"Data Source={standIn.Host};Initial Catalog=Shop;User ID=sa;Password=x;App=Tests;TrustServerCertificate=True;MultipleActiveResultSets=true;";
    }

    [Fact]
    public void TablesComeBackInSchemaThenNameOrderWithTheirCatalog()
    {
        var tables = Generate.GetAllTablesAndViews();

        Assert.Equal(new[] { "Customer", "OrderLine", "Product" }, tables.Select(t => t.TableViewName));
        Assert.All(tables, t => Assert.Equal(("Shop", "dbo", 1), (t.CatalogName, t.SchemaName, t.IsTable)));
    }

    [Fact]
    public void ColumnsComeBackWithKeyNullabilityAndType()
    {
        var columns = Generate.FieldDefinitions(new TableViewDefinition { CatalogName = "Shop", SchemaName = "dbo", TableViewName = "OrderLine" });

        Assert.Equal(
            new[] { "OrderId int NO PRIMARY KEY", "LineNumber int NO PRIMARY KEY", "ProductId int NO ", "Quantity int NO ", "Discount float YES ", "Note nvarchar YES " },
            columns.Select(c => $"{c.ColumnName} {c.DataType} {c.IsNullable} {c.KeyType}"));
    }

    [Fact]
    public void UnknownTableGivesNoColumns()
    {
        Assert.Empty(Generate.FieldDefinitions(new TableViewDefinition { CatalogName = "Shop", SchemaName = "dbo", TableViewName = "Missing" }));
        Assert.Empty(Generate.FieldDefinitions(new TableViewDefinition { CatalogName = "Other", SchemaName = "dbo", TableViewName = "Customer" }));
    }
}
