// Part of the SQL Server stand-in (not SQL Server): the catalog it answers from, read from a
// schema file of T-SQL CREATE TABLE statements.
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

public class Column
{
    public string Name = "";
    public string Type = "";
    /// <summary>Length in characters or bytes as written, -1 for max, null when none was given.</summary>
    public int? Length;
    public int? Precision;
    public int? Scale;
    public bool Nullable = true;
    public bool Identity;
    public int Ordinal;

    public bool IsUnicode => Type is "nchar" or "nvarchar" or "ntext";
    public bool HasLength => Type is "char" or "varchar" or "nchar" or "nvarchar" or "binary" or "varbinary";

    /// <summary>INFORMATION_SCHEMA.COLUMNS.CHARACTER_MAXIMUM_LENGTH</summary>
    public int? CharacterMaximumLength => HasLength ? Length ?? 1 : null;

    /// <summary>sys.columns.max_length: bytes, -1 for max</summary>
    public int MaxLength => HasLength
        ? (Length ?? 1) == -1 ? -1 : (Length ?? 1) * (IsUnicode ? 2 : 1)
        : Type switch
        {
            "tinyint" or "bit" => 1, "smallint" => 2, "int" or "real" or "smallmoney" or "smalldatetime" => 4,
            "bigint" or "float" or "money" or "datetime" or "datetime2" or "timestamp" or "rowversion" => 8,
            "date" => 3, "time" => 5, "datetimeoffset" => 10, "uniqueidentifier" => 16,
            "decimal" or "numeric" => 17, _ => 16
        };

    /// <summary>sys.columns.precision; INFORMATION_SCHEMA gives it only for numbers</summary>
    public int SysPrecision => Type switch
    {
        "tinyint" => 3, "smallint" => 5, "int" => 10, "bigint" => 19, "bit" => 1,
        "decimal" or "numeric" => Precision ?? 18, "float" => 53, "real" => 24,
        "money" => 19, "smallmoney" => 10, "datetime" => 23, "smalldatetime" => 16, "date" => 10,
        "datetime2" => 20 + SysScale, "time" => 9 + SysScale, "datetimeoffset" => 27 + SysScale, _ => 0
    };

    /// <summary>
    /// A float(24) or smaller column still reports precision 53 here, while SQL Server stores it as
    /// real with precision 24.
    /// </summary>
    public int? NumericPrecision => Type is "tinyint" or "smallint" or "int" or "bigint" or "decimal" or "numeric"
        or "float" or "real" or "money" or "smallmoney" ? SysPrecision : null;

    public int SysScale => Type switch
    {
        "decimal" or "numeric" => Scale ?? 0,
        "datetime2" or "time" or "datetimeoffset" => Precision ?? 7,
        "datetime" => 3,
        _ => 0
    };
}

public class ForeignKey
{
    public string Name = "";
    public List<string> Columns = new();
    public string PrincipalSchema = "dbo";
    public string PrincipalTable = "";
    public List<string> PrincipalColumns = new();
}

public class Table
{
    public string Schema = "dbo";
    public string Name = "";
    public List<Column> Columns = new();
    public string PrimaryKeyName = "";
    public List<string> PrimaryKey = new();
    public List<ForeignKey> ForeignKeys = new();
}

public class Catalog
{
    public List<Table> Tables = new();

    private static readonly Regex CreateTable = new(
        @"CREATE\s+TABLE\s+(?:\[?(?<schema>\w+)\]?\s*\.\s*)?\[?(?<name>\w+)\]?\s*\(",
        RegexOptions.IgnoreCase);

    private static readonly Regex ColumnDefinition = new(
        @"^\[?(?<name>\w+)\]?\s+(?<type>\w+)(?:\s*\(\s*(?<a>max|\d+)\s*(?:,\s*(?<b>\d+)\s*)?\))?(?<rest>.*)$",
        RegexOptions.IgnoreCase | RegexOptions.Singleline);

    private static readonly Regex References = new(
        @"REFERENCES\s+(?:\[?(?<schema>\w+)\]?\s*\.\s*)?\[?(?<table>\w+)\]?\s*\((?<columns>[^)]*)\)",
        RegexOptions.IgnoreCase);

    public static Catalog Load(string path)
    {
        string text = Regex.Replace(File.ReadAllText(path), @"--[^\n]*", "");
        var catalog = new Catalog();
        foreach (Match match in CreateTable.Matches(text))
        {
            var table = new Table { Name = match.Groups["name"].Value };
            if (match.Groups["schema"].Success)
                table.Schema = match.Groups["schema"].Value;
            // A primary key with no CONSTRAINT name gets PK_ and the table name here, while SQL
            // Server generates a name ending in a hexadecimal suffix.
            table.PrimaryKeyName = $"PK_{table.Name}";

            foreach (string item in SplitTopLevel(Body(text, match.Index + match.Length)))
                AddItem(table, item.Trim());
            // key columns are never null
            foreach (var column in table.Columns.Where(c => table.PrimaryKey.Contains(c.Name, StringComparer.OrdinalIgnoreCase)))
                column.Nullable = false;

            catalog.Tables.Add(table);
        }
        return catalog;
    }

    private static void AddItem(Table table, string item)
    {
        string upper = item.ToUpperInvariant();
        string? constraintName = null;
        if (upper.StartsWith("CONSTRAINT"))
        {
            var named = Regex.Match(item, @"^CONSTRAINT\s+\[?(\w+)\]?\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            constraintName = named.Groups[1].Value;
            item = named.Groups[2].Value;
            upper = item.ToUpperInvariant();
        }

        if (upper.StartsWith("PRIMARY KEY"))
        {
            table.PrimaryKey.AddRange(Names(item[(item.IndexOf('(') + 1)..item.IndexOf(')')]));
            table.PrimaryKeyName = constraintName ?? table.PrimaryKeyName;
            return;
        }
        if (upper.StartsWith("FOREIGN KEY"))
        {
            var foreignKey = NewForeignKey(table, References.Match(item), constraintName);
            foreignKey.Columns.AddRange(Names(item[(item.IndexOf('(') + 1)..item.IndexOf(')')]));
            return;
        }

        // A table-level item such as UNIQUE (Code) or CHECK (Price > 0) fails this match and
        // throws, although SQL Server accepts both.
        var definition = ColumnDefinition.Match(item);
        if (!definition.Success)
            throw new FormatException($"Cannot read the column definition '{item}' of table {table.Name}");

        var column = new Column
        {
            Name = definition.Groups["name"].Value,
            Type = definition.Groups["type"].Value.ToLowerInvariant(),
            Ordinal = table.Columns.Count + 1
        };
        if (definition.Groups["a"].Success)
        {
            string a = definition.Groups["a"].Value;
            if (column.HasLength)
                column.Length = a.Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(a);
            else
                column.Precision = int.Parse(a);
            if (definition.Groups["b"].Success)
                column.Scale = int.Parse(definition.Groups["b"].Value);
        }

        string rest = definition.Groups["rest"].Value.ToUpperInvariant();
        column.Identity = rest.Contains("IDENTITY");
        column.Nullable = !rest.Contains("NOT NULL") && !rest.Contains("PRIMARY KEY") && !column.Identity;
        if (rest.Contains("PRIMARY KEY"))
            table.PrimaryKey.Add(column.Name);
        // ON DELETE and ON UPDATE actions written after REFERENCES are not recorded.
        var references = References.Match(definition.Groups["rest"].Value);
        if (references.Success)
            NewForeignKey(table, references, null).Columns.Add(column.Name);

        table.Columns.Add(column);
    }

    private static ForeignKey NewForeignKey(Table table, Match references, string? name)
    {
        var foreignKey = new ForeignKey
        {
            Name = name ?? $"FK_{table.Name}_{references.Groups["table"].Value}_{table.ForeignKeys.Count + 1}",
            PrincipalTable = references.Groups["table"].Value
        };
        if (references.Groups["schema"].Success)
            foreignKey.PrincipalSchema = references.Groups["schema"].Value;
        foreignKey.PrincipalColumns.AddRange(Names(references.Groups["columns"].Value));
        table.ForeignKeys.Add(foreignKey);
        return foreignKey;
    }

    private static IEnumerable<string> Names(string list) =>
        list.Split(',').Select(n => n.Trim().Trim('[', ']').Split(' ')[0].Trim('[', ']')).Where(n => n.Length > 0);

    /// <summary>The text up to the parenthesis that closes the one opened before start.</summary>
    private static string Body(string text, int start)
    {
        int depth = 1;
        for (int i = start; i < text.Length; i++)
        {
            if (text[i] == '(') depth++;
            else if (text[i] == ')' && --depth == 0) return text[start..i];
        }
        throw new FormatException("A CREATE TABLE statement is not closed");
    }

    private static List<string> SplitTopLevel(string body)
    {
        var items = new List<string>();
        int depth = 0, from = 0;
        for (int i = 0; i < body.Length; i++)
        {
            if (body[i] == '(') depth++;
            else if (body[i] == ')') depth--;
            else if (body[i] == ',' && depth == 0)
            {
                items.Add(body[from..i]);
                from = i + 1;
            }
        }
        items.Add(body[from..]);
        return items.Where(i => i.Trim().Length > 0).ToList();
    }
}
