// Stand-in for the POS host's store database (part of the host program stand-in): runs the T-SQL
// that the add-in and the host send, parsed with ScriptDom, over System.Data tables that are kept
// in store.xml in the current directory. A new store is made from seed.sql beside the program.
// Strings compare case-insensitively, as the store's collation does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace StoreOperations
{
    public class StoreDatabase
    {
        public const string FileName = "store.xml";
        private readonly DataSet ds = new DataSet("Store");
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static StoreDatabase Open()
        {
            StoreDatabase db = new StoreDatabase();
            if (File.Exists(FileName))
                db.ds.ReadXml(FileName, XmlReadMode.ReadSchema);
            else
                db.Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.sql")));
            return db;
        }

        /// <summary>
        /// Runs a batch and returns its first result set, or an empty table when it has none.
        /// Values follow as name and value pairs: Execute("... @TN ...", "@TN", 5).
        /// </summary>
        public DataTable Execute(string sql, params object[] nameValues)
        {
            IList<ParseError> errors;
            TSqlFragment script = new TSql150Parser(true).Parse(new StringReader(sql), out errors);
            if (errors.Count > 0)
                throw new InvalidOperationException("Incorrect syntax near '" + errors[0].Message + "' in: " + sql);
            Batch batch = new Batch(this);
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                batch.Vars[(string)nameValues[i]] = nameValues[i + 1] ?? DBNull.Value;
            foreach (TSqlBatch b in ((TSqlScript)script).Batches)
                foreach (TSqlStatement st in b.Statements)
                    batch.Run(st);
            if (batch.Changed)
                ds.WriteXml(FileName, XmlWriteMode.WriteSchema);
            return batch.Result ?? new DataTable();
        }

        private DataTable Table(string sName)
        {
            if (sName.Equals("sysobjects", StringComparison.OrdinalIgnoreCase))
            {
                DataTable t = new DataTable("sysobjects");
                t.Columns.Add("id", typeof(int));
                t.Columns.Add("name", typeof(string));
                t.Columns.Add("xtype", typeof(string));
                for (int i = 0; i < ds.Tables.Count; i++)
                    t.Rows.Add(i + 1, ds.Tables[i].TableName, "U");
                return t;
            }
            if (!ds.Tables.Contains(sName))
                throw new InvalidOperationException("Invalid object name '" + sName + "'.");
            return ds.Tables[sName];
        }

        private static Type ClrType(DataTypeReference dt)
        {
            SqlDataTypeReference sdt = dt as SqlDataTypeReference;
            if (sdt == null) return typeof(string);
            switch (sdt.SqlDataTypeOption)
            {
                case SqlDataTypeOption.Int: return typeof(int);
                case SqlDataTypeOption.SmallInt: return typeof(short);
                case SqlDataTypeOption.TinyInt: return typeof(byte);
                case SqlDataTypeOption.BigInt: return typeof(long);
                case SqlDataTypeOption.Bit: return typeof(bool);
                case SqlDataTypeOption.Money:
                case SqlDataTypeOption.SmallMoney:
                case SqlDataTypeOption.Decimal:
                case SqlDataTypeOption.Numeric: return typeof(decimal);
                case SqlDataTypeOption.Float:
                case SqlDataTypeOption.Real: return typeof(double);
                case SqlDataTypeOption.DateTime:
                case SqlDataTypeOption.SmallDateTime:
                case SqlDataTypeOption.DateTime2:
                case SqlDataTypeOption.Date: return typeof(DateTime);
                case SqlDataTypeOption.VarBinary:
                case SqlDataTypeOption.Binary:
                case SqlDataTypeOption.Image: return typeof(byte[]);
                default: return typeof(string);
            }
        }

        /// <summary>Converts a value to a column's or variable's type, as T-SQL's implicit conversion.</summary>
        public static object To(object v, Type t)
        {
            if (v == null || v is DBNull || t == typeof(object) || v.GetType() == t) return v ?? DBNull.Value;
            if (t == typeof(string))
            {
                if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
                if (v is bool) return (bool)v ? "1" : "0";
                return Convert.ToString(v, Inv);
            }
            if (t == typeof(byte[])) return v;
            if (t == typeof(DateTime)) return v is string ? DateTime.Parse((string)v, Inv) : Convert.ToDateTime(v, Inv);
            if (t == typeof(bool)) return v is string ? ((string)v).Trim() == "1" || ((string)v).Trim().ToLower() == "true" : Convert.ToDecimal(v, Inv) != 0;
            if (v is string) v = decimal.Parse(((string)v).Trim(), NumberStyles.Float, Inv);
            if (v is bool) v = (bool)v ? 1 : 0;
            if (t == typeof(int) || t == typeof(short) || t == typeof(long) || t == typeof(byte))
                v = decimal.Truncate(Convert.ToDecimal(v, Inv));
            return Convert.ChangeType(v, t, Inv);
        }

        /// <summary>One source row of a query: each table of the FROM clause with its current row.</summary>
        private class Row
        {
            public List<KeyValuePair<string, DataRow>> Sources = new List<KeyValuePair<string, DataRow>>();
            public List<DataTable> Tables = new List<DataTable>();
        }

        private class Batch
        {
            private readonly StoreDatabase db;
            public readonly Dictionary<string, object> Vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, DataTypeReference> varTypes = new Dictionary<string, DataTypeReference>(StringComparer.OrdinalIgnoreCase);
            public DataTable Result;
            public bool Changed;

            public Batch(StoreDatabase database)
            {
                db = database;
            }

            public void Run(TSqlStatement st)
            {
                Changed |= st is CreateTableStatement || st is InsertStatement || st is UpdateStatement || st is DeleteStatement;
                if (st is DeclareVariableStatement)
                {
                    foreach (DeclareVariableElement d in ((DeclareVariableStatement)st).Declarations)
                    {
                        varTypes[d.VariableName.Value] = d.DataType;
                        Vars[d.VariableName.Value] = d.Value == null ? DBNull.Value : ToVar(d.VariableName.Value, Eval(d.Value, null));
                    }
                }
                else if (st is SetVariableStatement)
                {
                    SetVariableStatement s = (SetVariableStatement)st;
                    Vars[s.Variable.Name] = ToVar(s.Variable.Name, Eval(s.Expression, null));
                }
                else if (st is IfStatement)
                {
                    IfStatement i = (IfStatement)st;
                    if (Test(i.Predicate, null)) Run(i.ThenStatement);
                    else if (i.ElseStatement != null) Run(i.ElseStatement);
                }
                else if (st is CreateTableStatement) Create((CreateTableStatement)st);
                else if (st is InsertStatement) Insert(((InsertStatement)st).InsertSpecification);
                else if (st is UpdateStatement) Update(((UpdateStatement)st).UpdateSpecification);
                else if (st is DeleteStatement) Delete(((DeleteStatement)st).DeleteSpecification);
                else if (st is SelectStatement)
                {
                    DataTable t = Query(((SelectStatement)st).QueryExpression, null);
                    if (Result == null) Result = t;
                }
                else throw new NotSupportedException(st.GetType().Name + " is not supported by the store stand-in.");
            }

            private object ToVar(string sName, object v)
            {
                object o = To(v, ClrType(varTypes[sName]));
                SqlDataTypeReference sdt = varTypes[sName] as SqlDataTypeReference;
                int iLen;
                // A value longer than an NVARCHAR(n) variable is cut to n characters.
                if (o is string && sdt != null && sdt.Parameters.Count == 1 && int.TryParse(sdt.Parameters[0].Value, out iLen) && ((string)o).Length > iLen)
                    o = ((string)o).Substring(0, iLen);
                return o;
            }

            private void Create(CreateTableStatement c)
            {
                DataTable t = new DataTable(c.SchemaObjectName.BaseIdentifier.Value);
                foreach (ColumnDefinition cd in c.Definition.ColumnDefinitions)
                {
                    DataColumn col = t.Columns.Add(cd.ColumnIdentifier.Value, ClrType(cd.DataType));
                    col.AutoIncrement = cd.IdentityOptions != null;
                    if (cd.DefaultConstraint != null)
                        col.DefaultValue = To(Eval(cd.DefaultConstraint.Expression, null), col.DataType);
                }
                db.ds.Tables.Add(t);
            }

            private static string TableName(TableReference tr)
            {
                return ((NamedTableReference)tr).SchemaObject.BaseIdentifier.Value;
            }

            private void Insert(InsertSpecification spec)
            {
                DataTable t = db.Table(TableName(spec.Target));
                List<string> cols = spec.Columns.Count > 0
                    ? spec.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList()
                    : t.Columns.Cast<DataColumn>().Where(c => !c.AutoIncrement).Select(c => c.ColumnName).ToList();
                List<object[]> rows = new List<object[]>();
                if (spec.InsertSource is ValuesInsertSource)
                    foreach (RowValue rv in ((ValuesInsertSource)spec.InsertSource).RowValues)
                        rows.Add(rv.ColumnValues.Select(e => Eval(e, null)).ToArray());
                else
                    rows.AddRange(Query(((SelectInsertSource)spec.InsertSource).Select, null).Rows.Cast<DataRow>().Select(r => r.ItemArray));
                foreach (object[] values in rows)
                {
                    if (values.Length != cols.Count)
                        throw new InvalidOperationException("The INSERT gives " + values.Length + " values for " + cols.Count + " columns.");
                    DataRow r = t.NewRow();
                    foreach (DataColumn ai in t.Columns.Cast<DataColumn>().Where(c => c.AutoIncrement))
                        r[ai] = To(t.Rows.Count == 0 ? 1 : t.Rows.Cast<DataRow>().Max(x => Convert.ToInt64(x[ai])) + 1, ai.DataType);
                    for (int i = 0; i < cols.Count; i++)
                        r[cols[i]] = To(values[i], t.Columns[cols[i]].DataType);
                    t.Rows.Add(r);
                }
            }

            private void Update(UpdateSpecification spec)
            {
                DataTable t = db.Table(TableName(spec.Target));
                foreach (Row row in Rows(spec.Target, spec.WhereClause).ToList())
                {
                    DataRow r = row.Sources[0].Value;
                    var changes = spec.SetClauses.Cast<AssignmentSetClause>()
                        .Select(a => new { Col = a.Column.MultiPartIdentifier.Identifiers.Last().Value, Val = Eval(a.NewValue, row) }).ToList();
                    foreach (var c in changes)
                        r[c.Col] = To(c.Val, t.Columns[c.Col].DataType);
                }
            }

            private void Delete(DeleteSpecification spec)
            {
                foreach (Row row in Rows(spec.Target, spec.WhereClause).ToList())
                    row.Sources[0].Value.Delete();
                db.Table(TableName(spec.Target)).AcceptChanges();
            }

            private IEnumerable<Row> Rows(TableReference tr, WhereClause where)
            {
                return From(tr).Where(r => where == null || Test(where.SearchCondition, r));
            }

            private List<Row> From(TableReference tr)
            {
                if (tr is QualifiedJoin)
                {
                    QualifiedJoin j = (QualifiedJoin)tr;
                    List<Row> result = new List<Row>();
                    List<Row> right = From(j.SecondTableReference);
                    foreach (Row l in From(j.FirstTableReference))
                    {
                        bool bMatched = false;
                        foreach (Row rr in right)
                        {
                            Row both = new Row();
                            both.Sources.AddRange(l.Sources.Concat(rr.Sources));
                            both.Tables.AddRange(l.Tables.Concat(rr.Tables));
                            if (Test(j.SearchCondition, both)) { result.Add(both); bMatched = true; }
                        }
                        if (!bMatched && j.QualifiedJoinType == QualifiedJoinType.LeftOuter)
                        {
                            Row miss = new Row();
                            miss.Sources.AddRange(l.Sources.Concat(right.Count > 0 ? right[0].Sources.Select(s => new KeyValuePair<string, DataRow>(s.Key, null)) : Enumerable.Empty<KeyValuePair<string, DataRow>>()));
                            miss.Tables.AddRange(l.Tables.Concat(right.Count > 0 ? right[0].Tables : Enumerable.Empty<DataTable>()));
                            result.Add(miss);
                        }
                    }
                    return result;
                }
                NamedTableReference n = (NamedTableReference)tr;
                DataTable t = db.Table(n.SchemaObject.BaseIdentifier.Value);
                string sAlias = n.Alias != null ? n.Alias.Value : t.TableName;
                return t.Rows.Cast<DataRow>().Select(r =>
                {
                    Row row = new Row();
                    row.Sources.Add(new KeyValuePair<string, DataRow>(sAlias, r));
                    row.Tables.Add(t);
                    return row;
                }).ToList();
            }

            private DataTable Query(QueryExpression qe, Row outer)
            {
                if (qe is QueryParenthesisExpression) return Query(((QueryParenthesisExpression)qe).QueryExpression, outer);
                QuerySpecification q = (QuerySpecification)qe;
                List<Row> rows = q.FromClause == null ? new List<Row> { new Row() } : From(q.FromClause.TableReferences[0]);
                if (q.WhereClause != null) rows = rows.Where(r => Test(q.WhereClause.SearchCondition, r)).ToList();
                bool bAggregate = q.SelectElements.OfType<SelectScalarExpression>().Any(s => HasAggregate(s.Expression));
                if (q.OrderByClause != null)
                {
                    IOrderedEnumerable<Row> sorted = null;
                    foreach (ExpressionWithSortOrder o in q.OrderByClause.OrderByElements)
                    {
                        Func<Row, object> key = r => Eval(o.Expression, r);
                        bool bDesc = o.SortOrder == SortOrder.Descending;
                        sorted = sorted == null
                            ? (bDesc ? rows.OrderByDescending(key, Comparer) : rows.OrderBy(key, Comparer))
                            : (bDesc ? sorted.ThenByDescending(key, Comparer) : sorted.ThenBy(key, Comparer));
                    }
                    rows = sorted.ToList();
                }
                List<string> names = new List<string>();
                List<object[]> output = new List<object[]>();
                foreach (Row r in bAggregate ? new List<Row> { rows.FirstOrDefault() ?? new Row() } : rows)
                {
                    List<object> values = new List<object>();
                    bool bFirst = output.Count == 0;
                    foreach (SelectElement se in q.SelectElements)
                    {
                        if (se is SelectStarExpression)
                        {
                            for (int i = 0; i < r.Sources.Count; i++)
                                foreach (DataColumn c in r.Tables[i].Columns)
                                {
                                    if (bFirst) names.Add(c.ColumnName);
                                    values.Add(r.Sources[i].Value == null ? DBNull.Value : r.Sources[i].Value[c.ColumnName]);
                                }
                            continue;
                        }
                        SelectScalarExpression s = (SelectScalarExpression)se;
                        if (bFirst)
                            names.Add(s.ColumnName != null ? s.ColumnName.Value
                                : s.Expression is ColumnReferenceExpression ? ((ColumnReferenceExpression)s.Expression).MultiPartIdentifier.Identifiers.Last().Value
                                : "Column" + names.Count);
                        values.Add(Eval(s.Expression, r, bAggregate ? rows : null));
                    }
                    output.Add(values.ToArray());
                }
                DataTable result = new DataTable("Result");
                for (int i = 0; i < names.Count; i++)
                {
                    object sample = output.Select(o => o[i]).FirstOrDefault(v => !(v is DBNull));
                    string sName = names[i];
                    while (result.Columns.Contains(sName)) sName += "_" + i;
                    result.Columns.Add(sName, sample == null ? typeof(object) : sample.GetType());
                }
                foreach (object[] o in output) result.Rows.Add(o);
                return result;
            }

            private static bool HasAggregate(ScalarExpression e)
            {
                FunctionCall f = e as FunctionCall;
                if (f != null && new[] { "MAX", "COUNT" }.Contains(f.FunctionName.Value.ToUpper())) return true;
                if (f != null) return f.Parameters.Any(HasAggregate);
                if (e is BinaryExpression) return HasAggregate(((BinaryExpression)e).FirstExpression) || HasAggregate(((BinaryExpression)e).SecondExpression);
                if (e is ParenthesisExpression) return HasAggregate(((ParenthesisExpression)e).Expression);
                return false;
            }

            private static readonly IComparer<object> Comparer = Comparer<object>.Create((a, b) =>
                a is DBNull ? (b is DBNull ? 0 : -1) : b is DBNull ? 1 : Compare(a, b));

            /// <summary>Compares two non-null values; a string against a number or date is converted first.</summary>
            public static int Compare(object a, object b)
            {
                if (a is string && b is string)
                    return string.Compare(((string)a).TrimEnd(), ((string)b).TrimEnd(), StringComparison.OrdinalIgnoreCase);
                if (a is DateTime || b is DateTime)
                    return ((DateTime)To(a, typeof(DateTime))).CompareTo((DateTime)To(b, typeof(DateTime)));
                if (a is byte[] || b is byte[])
                    return Convert.ToBase64String((byte[])a).CompareTo(Convert.ToBase64String((byte[])b));
                return ((decimal)To(a, typeof(decimal))).CompareTo((decimal)To(b, typeof(decimal)));
            }

            private bool Test(BooleanExpression b, Row row)
            {
                if (b is BooleanBinaryExpression)
                {
                    BooleanBinaryExpression bb = (BooleanBinaryExpression)b;
                    return bb.BinaryExpressionType == BooleanBinaryExpressionType.And
                        ? Test(bb.FirstExpression, row) && Test(bb.SecondExpression, row)
                        : Test(bb.FirstExpression, row) || Test(bb.SecondExpression, row);
                }
                if (b is BooleanParenthesisExpression) return Test(((BooleanParenthesisExpression)b).Expression, row);
                if (b is BooleanNotExpression) return !Test(((BooleanNotExpression)b).Expression, row);
                if (b is ExistsPredicate) return Query(((ExistsPredicate)b).Subquery.QueryExpression, row).Rows.Count > 0;
                if (b is BooleanComparisonExpression)
                {
                    BooleanComparisonExpression c = (BooleanComparisonExpression)b;
                    object l = Eval(c.FirstExpression, row), r = Eval(c.SecondExpression, row);
                    if (l is DBNull || r is DBNull) return false;
                    int i = Compare(l, r);
                    switch (c.ComparisonType)
                    {
                        case BooleanComparisonType.Equals: return i == 0;
                        case BooleanComparisonType.NotEqualToBrackets:
                        case BooleanComparisonType.NotEqualToExclamation: return i != 0;
                        case BooleanComparisonType.LessThan: return i < 0;
                        case BooleanComparisonType.LessThanOrEqualTo: return i <= 0;
                        case BooleanComparisonType.GreaterThan: return i > 0;
                        case BooleanComparisonType.GreaterThanOrEqualTo: return i >= 0;
                    }
                }
                throw new NotSupportedException(b.GetType().Name + " is not supported by the store stand-in.");
            }

            private object Column(MultiPartIdentifier id, Row row)
            {
                string sCol = id.Identifiers.Last().Value;
                string sTable = id.Identifiers.Count > 1 ? id.Identifiers[id.Identifiers.Count - 2].Value : null;
                for (int i = 0; row != null && i < row.Sources.Count; i++)
                {
                    if (sTable != null && !sTable.Equals(row.Sources[i].Key, StringComparison.OrdinalIgnoreCase)) continue;
                    if (!row.Tables[i].Columns.Contains(sCol)) continue;
                    return row.Sources[i].Value == null ? DBNull.Value : row.Sources[i].Value[sCol];
                }
                throw new InvalidOperationException("Invalid column name '" + sCol + "'.");
            }

            private object Eval(ScalarExpression e, Row row, List<Row> group = null)
            {
                if (e is IntegerLiteral)
                {
                    long l = long.Parse(((Literal)e).Value, Inv);
                    return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                }
                if (e is NumericLiteral || e is MoneyLiteral) return decimal.Parse(((Literal)e).Value.TrimStart('$'), NumberStyles.Float, Inv);
                if (e is StringLiteral) return ((StringLiteral)e).Value;
                if (e is NullLiteral) return DBNull.Value;
                if (e is BinaryLiteral)
                {
                    string sHex = ((BinaryLiteral)e).Value.Substring(2);
                    return Enumerable.Range(0, sHex.Length / 2).Select(i => Convert.ToByte(sHex.Substring(i * 2, 2), 16)).ToArray();
                }
                if (e is VariableReference)
                {
                    string sName = ((VariableReference)e).Name;
                    if (!Vars.ContainsKey(sName)) throw new InvalidOperationException("Must declare the scalar variable \"" + sName + "\".");
                    return Vars[sName];
                }
                if (e is ColumnReferenceExpression) return Column(((ColumnReferenceExpression)e).MultiPartIdentifier, row);
                if (e is ParenthesisExpression) return Eval(((ParenthesisExpression)e).Expression, row, group);
                if (e is ScalarSubquery)
                {
                    DataTable t = Query(((ScalarSubquery)e).QueryExpression, row);
                    return t.Rows.Count == 0 ? DBNull.Value : t.Rows[0][0];
                }
                if (e is UnaryExpression)
                {
                    object v = Eval(((UnaryExpression)e).Expression, row, group);
                    if (v is DBNull || ((UnaryExpression)e).UnaryExpressionType != UnaryExpressionType.Negative) return v;
                    return v is int ? (object)(-(int)v) : v is double ? (object)(-(double)v) : -(decimal)To(v, typeof(decimal));
                }
                if (e is BinaryExpression) return Arithmetic((BinaryExpression)e, row, group);
                if (e is ConvertCall)
                {
                    ConvertCall c = (ConvertCall)e;
                    object v = Eval(c.Parameter, row, group);
                    if (v is DateTime && ClrType(c.DataType) == typeof(string) && c.Style != null)
                    {
                        int iStyle = Convert.ToInt32(Eval(c.Style, row, group));
                        if (iStyle == 120) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", Inv);
                        if (iStyle == 14) return ((DateTime)v).ToString("HH:mm:ss:fff", Inv);
                    }
                    return To(v, ClrType(c.DataType));
                }
                if (e is FunctionCall) return Function((FunctionCall)e, row, group);
                throw new NotSupportedException(e.GetType().Name + " is not supported by the store stand-in.");
            }

            private object Arithmetic(BinaryExpression b, Row row, List<Row> group)
            {
                object l = Eval(b.FirstExpression, row, group), r = Eval(b.SecondExpression, row, group);
                if (l is DBNull || r is DBNull) return DBNull.Value;
                if (b.BinaryExpressionType == BinaryExpressionType.Add && (l is string || r is string))
                {
                    // A string added to a number is converted to the number, as T-SQL does.
                    if (l is string && r is string) return (string)l + (string)r;
                    if (l is string) l = To(l, r.GetType()); else r = To(r, l.GetType());
                }
                if (l is int && r is int || l is short || r is short)
                {
                    long x = Convert.ToInt64(l), y = Convert.ToInt64(r);
                    switch (b.BinaryExpressionType)
                    {
                        case BinaryExpressionType.Add: return (int)(x + y);
                        case BinaryExpressionType.Subtract: return (int)(x - y);
                    }
                }
                decimal dl = (decimal)To(l, typeof(decimal)), dr = (decimal)To(r, typeof(decimal));
                switch (b.BinaryExpressionType)
                {
                    case BinaryExpressionType.Add: return dl + dr;
                    case BinaryExpressionType.Subtract: return dl - dr;
                }
                throw new NotSupportedException(b.BinaryExpressionType + " is not supported by the store stand-in.");
            }

            private object Function(FunctionCall f, Row row, List<Row> group)
            {
                string sName = f.FunctionName.Value.ToUpper();
                Func<int, object> arg = i => Eval(f.Parameters[i], row, group);
                switch (sName)
                {
                    case "MAX":
                    case "COUNT":
                        List<object> values = (group ?? new List<Row>()).Select(r => f.Parameters.Count == 0 || f.Parameters[0] is ColumnReferenceExpression && ((ColumnReferenceExpression)f.Parameters[0]).ColumnType == ColumnType.Wildcard
                            ? 1 : Eval(f.Parameters[0], r)).Where(v => !(v is DBNull)).ToList();
                        if (sName == "COUNT") return values.Count;
                        if (values.Count == 0) return DBNull.Value;
                        values.Sort(Comparer);
                        return values.Last();
                    case "ISNULL":
                        object v = arg(0);
                        return v is DBNull ? arg(1) : v;
                    case "LEN":
                        object s = arg(0);
                        return s is DBNull ? s : (object)((string)To(s, typeof(string))).TrimEnd().Length;
                    case "SUBSTRING":
                    {
                        object sv = arg(0);
                        if (sv is DBNull) return sv;
                        string str = (string)To(sv, typeof(string));
                        int iStart = Convert.ToInt32(arg(1)) - 1, iEnd = iStart + Convert.ToInt32(arg(2));
                        iStart = Math.Max(0, Math.Min(iStart, str.Length));
                        iEnd = Math.Max(iStart, Math.Min(iEnd, str.Length));
                        return str.Substring(iStart, iEnd - iStart);
                    }
                    case "RIGHT":
                    {
                        object sv = arg(0);
                        if (sv is DBNull) return sv;
                        string str = (string)To(sv, typeof(string));
                        return str.Substring(Math.Max(0, str.Length - Convert.ToInt32(arg(1))));
                    }
                    case "GETDATE": return DateTime.Now;
                    case "OBJECT_ID":
                    {
                        string sObject = ((string)arg(0)).Split('.').Last().Trim('[', ']');
                        int i = db.ds.Tables.IndexOf(sObject);
                        return i < 0 ? DBNull.Value : (object)(i + 1);
                    }
                    case "OBJECTPROPERTY":
                    {
                        object id = arg(0);
                        return id is DBNull ? DBNull.Value : (object)(Convert.ToInt32(id) >= 1 && Convert.ToInt32(id) <= db.ds.Tables.Count ? 1 : 0);
                    }
                }
                throw new NotSupportedException(sName + " is not supported by the store stand-in.");
            }
        }
    }
}
