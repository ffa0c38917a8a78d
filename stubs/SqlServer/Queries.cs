// Part of the SQL Server stand-in (not SQL Server): recognises the catalog queries that its clients
// send and answers each from the catalog, the logged-in database and the parameters.
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

public class Queries
{
    private readonly Catalog catalog;
    private readonly string database;
    private const string DefaultSchema = "dbo";
    // SQL Server 2008: the scaffolder then asks for no sequences, temporal or memory-optimized tables
    private const byte CompatibilityLevel = 100;
    private const int EngineEdition = 3;

    public Queries(Catalog catalog, string database)
    {
        this.catalog = catalog;
        this.database = database;
    }

    private static ResultColumn N(string name) => new(name, SqlType.NVarChar);
    private static ResultColumn I(string name) => new(name, SqlType.Int);
    private static ResultColumn T(string name) => new(name, SqlType.TinyInt);

    private static Result Rows(ResultColumn[] columns, IEnumerable<object?[]> rows) => new(columns, rows.ToList());
    private static Result Scalar(ResultColumn column, object? value) => new(new[] { column }, new() { new[] { value } });

    private bool IsDatabase(string name) => name.Equals(database, StringComparison.OrdinalIgnoreCase);

    /// <summary>The result of a statement, or null when the stand-in does not answer it.</summary>
    public Result? Answer(string statement, Dictionary<string, object?> parameters)
    {
        string sql = Regex.Replace(statement, @"\s+", " ").Trim().TrimEnd(';').ToUpperInvariant();

        // Statements are recognised by fragments of their text, so WHERE and ORDER BY clauses are
        // not evaluated, except for the literal lists that the methods below read.
        if (sql.Contains("INFORMATION_SCHEMA.TABLES"))
            return InformationSchemaTables(statement);
        if (sql.Contains("INFORMATION_SCHEMA.COLUMNS"))
            return InformationSchemaColumns(parameters);
        // Every permission check answers 1, whatever object or permission it names.
        if (sql.Contains("HAS_PERMS_BY_NAME("))
            return Scalar(I(""), 1);
        if (sql.Contains("SERVERPROPERTY('ENGINEEDITION')"))
            return Scalar(I(""), EngineEdition);
        if (sql.Contains("SERVERPROPERTY('COLLATION')"))
            return Scalar(N(""), TokenWriter.CollationName);
        if (sql == "SELECT SCHEMA_NAME()")
            return Scalar(N(""), DefaultSchema);
        if (sql.Contains("FROM SYS.DATABASES"))
            return DatabaseProperty(sql);

        var filter = TableFilter(statement);
        if (sql.Contains("FROM [SYS].[TABLES] AS [T]") && sql.Contains("AS [TYPE]"))
            return Project(statement, new(), catalog.Tables.Where(filter).Select(t => Values(("schema", t.Schema), ("name", t.Name))));
        if (sql.Contains("JOIN [SYS].[COLUMNS] AS [C]") && sql.Contains("[IS_IDENTITY]"))
            return Project(statement, SysColumnTypes, Ordered(filter).SelectMany(t => t.Columns.Select(c => Values(
                ("table_schema", t.Schema), ("table_name", t.Name), ("column_name", c.Name), ("ordinal", c.Ordinal),
                ("type_schema", "sys"), ("type_name", c.Type), ("max_length", c.MaxLength), ("precision", c.SysPrecision),
                ("scale", c.SysScale), ("is_nullable", c.Nullable), ("is_identity", c.Identity), ("is_sparse", false),
                ("collation_name", c.Type.Contains("char") || c.Type.EndsWith("text") ? TokenWriter.CollationName : null)))));
        // Only the primary key is reported, always as a clustered unique index. SQL Server would
        // also list unique constraints and other indexes.
        if (sql.Contains("FROM [SYS].[INDEXES] AS [I]"))
            return Project(statement, SysIndexTypes, Ordered(filter).SelectMany(t => t.PrimaryKey.Select(column => Values(
                ("table_schema", t.Schema), ("table_name", t.Name), ("index_name", t.PrimaryKeyName), ("type_desc", "CLUSTERED"),
                ("is_primary_key", true), ("is_unique_constraint", false), ("is_unique", true), ("has_filter", false),
                ("fill_factor", 0), ("column_name", column), ("is_descending_key", false), ("is_included_column", false)))));
        // Every foreign key reports NO_ACTION on delete, whatever the schema file declared.
        if (sql.Contains("FROM [SYS].[FOREIGN_KEYS] AS [F]"))
            return Project(statement, new(), Ordered(filter).SelectMany(t => t.ForeignKeys
                .OrderBy(f => f.Name, StringComparer.Ordinal).SelectMany(f => f.Columns.Select((column, i) => Values(
                    ("table_schema", t.Schema), ("table_name", t.Name), ("name", f.Name),
                    ("principal_table_schema", f.PrincipalSchema), ("principal_table_name", f.PrincipalTable),
                    ("delete_referential_action_desc", "NO_ACTION"), ("column_name", column),
                    ("referenced_column_name", f.PrincipalColumns[i]))))));
        // the schema file declares no triggers or user-defined types
        if (sql.Contains("FROM [SYS].[TRIGGERS] AS [TR]") || sql.Contains("FROM [SYS].[TYPES] AS [T]"))
            return Project(statement, new(), Array.Empty<Dictionary<string, object?>>());
        return null;
    }

    private static Dictionary<string, object?> Values(params (string Name, object? Value)[] values) =>
        values.ToDictionary(v => v.Name, v => v.Value, StringComparer.OrdinalIgnoreCase);

    private static readonly Dictionary<string, SqlType> SysColumnTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["ordinal"] = SqlType.Int, ["max_length"] = SqlType.Int, ["precision"] = SqlType.Int, ["scale"] = SqlType.Int,
        ["is_nullable"] = SqlType.Bit, ["is_identity"] = SqlType.Bit, ["is_sparse"] = SqlType.Bit,
        ["computed_is_persisted"] = SqlType.Bit, ["default_constraint_is_system_named"] = SqlType.Bit
    };

    private static readonly Dictionary<string, SqlType> SysIndexTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["is_primary_key"] = SqlType.Bit, ["is_unique_constraint"] = SqlType.Bit, ["is_unique"] = SqlType.Bit,
        ["has_filter"] = SqlType.Bit, ["fill_factor"] = SqlType.TinyInt, ["is_descending_key"] = SqlType.Bit,
        ["is_included_column"] = SqlType.Bit
    };

    /// <summary>
    /// Answers the select list of the statement's first SELECT: each item by its alias from the
    /// row's values (typed by the map, text otherwise), text literals as written, NULL as null.
    /// </summary>
    private static Result Project(string statement, Dictionary<string, SqlType> types, IEnumerable<Dictionary<string, object?>> rows)
    {
        // Select-list expressions are not evaluated. An alias that has no value in the row gives
        // null.
        var items = SelectList(statement);
        var columns = items.Select(item => new ResultColumn(item.Alias,
            item.Literal is null ? types.GetValueOrDefault(item.Alias, SqlType.NVarChar) : SqlType.NVarChar)).ToArray();
        return Rows(columns, rows.Select(row => items.Select(item =>
            item.Literal ?? (item.IsNull ? null : row.GetValueOrDefault(item.Alias))).ToArray()));
    }

    private static List<(string Alias, string? Literal, bool IsNull)> SelectList(string statement)
    {
        int start = Regex.Match(statement, @"\bSELECT\b", RegexOptions.IgnoreCase).Index + 6;
        var items = new List<string>();
        int depth = 0, from = start;
        bool quoted = false;
        for (int i = start; i < statement.Length; i++)
        {
            char c = statement[i];
            if (c == '\'') quoted = !quoted;
            if (quoted) continue;
            if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (depth == 0 && c == ',') { items.Add(statement[from..i]); from = i + 1; }
            else if (depth == 0 && Regex.IsMatch(statement[i..], @"^\bFROM\b", RegexOptions.IgnoreCase) && char.IsWhiteSpace(statement[i - 1]))
            {
                items.Add(statement[from..i]);
                break;
            }
        }

        return items.Select(item =>
        {
            item = item.Trim();
            var aliased = Regex.Match(item, @"^(?<e>.*?)\s+(?:AS\s+)?\[?(?<a>\w+)\]?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string expression = aliased.Success ? aliased.Groups["e"].Value.Trim() : item;
            string alias = aliased.Success ? aliased.Groups["a"].Value : Regex.Match(item, @"(\w+)\]?$").Groups[1].Value;
            var text = Regex.Match(expression, @"^N?'((?:[^']|'')*)'$");
            string? literal = text.Success ? text.Groups[1].Value.Replace("''", "'") : null;
            return (alias, literal, expression.Equals("NULL", StringComparison.OrdinalIgnoreCase));
        }).ToList();
    }

    private Result? InformationSchemaTables(string statement)
    {
        // FROM [db].INFORMATION_SCHEMA.TABLES names the catalog; only the logged-in one exists
        var named = Regex.Match(statement, @"\[((?:[^\]]|\]\])+)\]\s*\.\s*INFORMATION_SCHEMA", RegexOptions.IgnoreCase);
        if (named.Success && !IsDatabase(named.Groups[1].Value.Replace("]]", "]")))
            return null;
        var excluded = Literals(Regex.Match(statement, @"NOT\s+IN\s*\(([^)]*)\)", RegexOptions.IgnoreCase).Groups[1].Value);

        // Every table is reported as a base table, and no views exist.
        return Rows(new[] { N("CatalogName"), N("SchemaName"), N("TableViewName"), I("IsTable") },
            catalog.Tables.Where(t => !excluded.Contains(t.Name, StringComparer.OrdinalIgnoreCase))
                .Select(t => new object?[] { database, t.Schema, t.Name, 1 }));
    }

    private Result InformationSchemaColumns(Dictionary<string, object?> parameters)
    {
        string Parameter(string name) => parameters.GetValueOrDefault(name) as string ?? "";
        var tables = catalog.Tables.Where(t => IsDatabase(Parameter("@CatalogName"))
            && t.Schema.Equals(Parameter("@SchemaName"), StringComparison.OrdinalIgnoreCase)
            && t.Name.Equals(Parameter("@TableViewName"), StringComparison.OrdinalIgnoreCase));

        // ColumnDefault is always null here, while SQL Server returns the DEFAULT expression of a
        // column that has one.
        return Rows(new[] { N("ColumnName"), I("Position"), N("IsNullable"), N("DataType"), N("ColumnDefault"),
                I("CharacterMaximumLength"), T("NumericPrecision"), N("KeyType") },
            tables.SelectMany(t => t.Columns.Select(c => new object?[]
            {
                c.Name, c.Ordinal, c.Nullable ? "YES" : "NO", c.Type, null, c.CharacterMaximumLength,
                c.NumericPrecision, t.PrimaryKey.Contains(c.Name, StringComparer.OrdinalIgnoreCase) ? "PRIMARY KEY" : ""
            })));
    }

    private Result DatabaseProperty(string sql)
    {
        var name = Regex.Match(sql, @"WHERE NAME = N?'((?:[^']|'')*)'").Groups[1].Value.Replace("''", "'");
        // Only the logged-in database exists here. Any other name, master included unless it is
        // the logged-in one, returns no row.
        bool exists = IsDatabase(name);
        return sql.Contains("COMPATIBILITY_LEVEL")
            ? Rows(new[] { T("compatibility_level") }, exists ? new[] { new object?[] { CompatibilityLevel } } : Array.Empty<object?[]>())
            : Rows(new[] { N("collation_name") }, exists ? new[] { new object?[] { TokenWriter.CollationName } } : Array.Empty<object?[]>());
    }

    /// <summary>The scaffolder's --schema and --table options as they appear in its filters.</summary>
    private static Func<Table, bool> TableFilter(string statement)
    {
        string List(string pattern) => Regex.Match(statement, pattern + @"\s+IN\s*\(([^)]*)\)", RegexOptions.IgnoreCase).Groups[1].Value;
        var schemas = Literals(List(@"SCHEMA_NAME\(\[t\]\.\[schema_id\]\)"));
        var names = Literals(List(@"\[t\]\.\[name\]"));
        var qualified = Literals(List(@"\+\s*\[t\]\.\[name\]\s*\)"));
        // Only IN lists of literals are read. A filter written any other way leaves every table
        // in, where SQL Server would apply it.
        if (schemas.Count + names.Count + qualified.Count == 0)
            return _ => true;
        return t => schemas.Contains(t.Schema) || names.Contains(t.Name) || qualified.Contains($"{t.Schema}.{t.Name}");
    }

    private static List<string> Literals(string list) =>
        Regex.Matches(list, @"N?'((?:[^']|'')*)'").Select(m => m.Groups[1].Value.Replace("''", "'")).ToList();

    private IEnumerable<Table> Ordered(Func<Table, bool> filter) =>
        catalog.Tables.Where(filter).OrderBy(t => t.Schema, StringComparer.Ordinal).ThenBy(t => t.Name, StringComparer.Ordinal);
}
