/*
 * Init-only holders of database metadata, one per column and one per table or view with its
 * catalog and schema names.
 */
namespace CodeGenerator;

public class SchemaDefinition
{
    public string? ColumnName { get; init; }
    public string? IsNullable { get; init; }
    public string? DataType { get; init; }
    public string? KeyType { get; init; }
}

public class TableViewDefinition
{
    public string? CatalogName { get; init; }
    public string? SchemaName { get; init; }
    public string? TableViewName { get; init; }
    public int IsTable { get; init; }
}
