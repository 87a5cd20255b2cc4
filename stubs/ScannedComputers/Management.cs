// Stand-in for System.Management (WMI) on the scanned Windows computers: the types and members that the program uses,
// answering its WQL queries from the computer's data file (stubs/hosts/<NAME>.xml).
namespace System.Management {
  using System.Collections;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Text.RegularExpressions;
  using System.Xml.Linq;
  using ScannedComputers;

  /// <summary>
  /// The WMI error codes that the stand-in raises.
  /// </summary>
  public enum ManagementStatus {
    NotFound = unchecked((int)0x80041002),
    AccessDenied = unchecked((int)0x80041003),
    InvalidNamespace = unchecked((int)0x8004100E),
    InvalidClass = unchecked((int)0x80041010),
    InvalidQuery = unchecked((int)0x80041017)
  }

  /// <summary>
  /// A WMI error reported by the computer.
  /// </summary>
  public class ManagementException : SystemException {
    internal ManagementException(ManagementStatus errorCode, string message) : base(message) {
      this.ErrorCode = errorCode;
    }

    /// <summary>
    /// The WMI error code.
    /// </summary>
    public ManagementStatus ErrorCode { get; private set; }
  }

  /// <summary>
  /// The account and password to connect with; no account means the current user.
  /// </summary>
  public class ConnectionOptions {
    public string Username { get; set; }
    public string Password { get; set; }
  }

  /// <summary>
  /// A WQL query.
  /// </summary>
  public class ObjectQuery {
    public ObjectQuery(string query) {
      this.QueryString = query;
    }

    public string QueryString { get; set; }
  }

  /// <summary>
  /// A WMI namespace of a computer, given as \\HOST\root\NAMESPACE.
  /// </summary>
  public class ManagementScope {
    private string path;
    private ConnectionOptions options;

    public ManagementScope(string path, ConnectionOptions options) {
      this.path = path;
      this.options = options;
    }

    /// <summary>
    /// The namespace element of the computer's data file, set by Connect.
    /// </summary>
    internal XElement Namespace { get; private set; }

    /// <summary>
    /// Reaches the computer: a computer without a data file is unreachable, an account or password the file does not
    /// name is refused, and a namespace the file lacks is invalid.
    /// </summary>
    public void Connect() {
      Match m = Regex.Match(this.path, @"^\\\\([^\\]+)\\(.+)$");
      string name;
      XElement computer = m.Success ? HostFiles.Find(m.Groups[1].Value, out name) : null;
      if (computer == null) {
        throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
      }
      if (!string.IsNullOrEmpty(this.options.Username) && (!this.options.Username.Equals((string)computer.Attribute("account"), StringComparison.OrdinalIgnoreCase) || this.options.Password != (string)computer.Attribute("password"))) {
        throw new UnauthorizedAccessException("Access is denied. (Exception from HRESULT: 0x80070005 (E_ACCESSDENIED))");
      }
      this.Namespace = computer.Elements("wmi").FirstOrDefault(n => string.Equals((string)n.Attribute("namespace"), m.Groups[2].Value, StringComparison.OrdinalIgnoreCase));
      if (this.Namespace == null) {
        throw new ManagementException(ManagementStatus.InvalidNamespace, "Invalid namespace ");
      }
    }
  }

  /// <summary>
  /// Runs a WQL query: select * or a property list, from a class, where conditions joined by AND compare a property
  /// with =, &lt;&gt;, != or &gt; to a quoted string, a number, True/False or null.
  /// </summary>
  public class ManagementObjectSearcher {
    private static readonly Regex select = new Regex(@"^\s*select\s+(\*|\w+(?:\s*,\s*\w+)*)\s+from\s+(\w+)(?:\s+where\s+(.*?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    private static readonly Regex condition = new Regex(@"\G\s*(\w+)\s*(<>|!=|=|>)\s*('(?:[^'\\]|\\.)*'|[\w.+-]+)(?:\s+and\s+|\s*$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    private ManagementScope scope;
    private ObjectQuery query;

    public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) {
      this.scope = scope;
      this.query = query;
    }

    /// <summary>
    /// The instances of the class that meet every condition, with the selected properties.
    /// </summary>
    public ManagementObjectCollection Get() {
      Match m = select.Match(this.query.QueryString);
      string where = m.Groups[3].Value;
      List<Match> conditions = new List<Match>();
      int end = 0;
      for (Match c = condition.Match(where); c.Success && end < where.Length; c = c.NextMatch()) {
        conditions.Add(c);
        end = c.Index + c.Length;
      }
      if (!m.Success || end < where.Length) {
        throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query ");
      }
      XElement cls = this.scope.Namespace.Elements("class").FirstOrDefault(e => string.Equals((string)e.Attribute("name"), m.Groups[2].Value, StringComparison.OrdinalIgnoreCase));
      if (cls == null) {
        throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class ");
      }
      string[] selected = m.Groups[1].Value == "*" ? null : m.Groups[1].Value.Split(',').Select(p => p.Trim()).ToArray();
      return new ManagementObjectCollection(cls.Elements("i").Where(i => conditions.All(c => Meets(i, c))).Select(i => new ManagementObject(cls, i, selected)).ToList());
    }

    /// <summary>
    /// Whether an instance meets one condition: strings compare without case, numbers by value; a null value meets
    /// only "= null".
    /// </summary>
    private static bool Meets(XElement instance, Match c) {
      string literal = c.Groups[3].Value;
      bool isNull = literal.Equals("null", StringComparison.OrdinalIgnoreCase);
      if (literal.StartsWith("'")) {
        literal = Regex.Replace(literal.Substring(1, literal.Length - 2), @"\\(.)", "$1");
      }
      object value = ManagementBaseObject.Read(instance).Where(p => p.Name.Equals(c.Groups[1].Value, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
      string op = c.Groups[2].Value;
      if (isNull || value == null) {
        return isNull && (value == null) == (op == "=");
      }
      string text = value.ToString();
      decimal a, b;
      int order = decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && decimal.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out b) ? a.CompareTo(b) : string.Compare(text, literal, StringComparison.OrdinalIgnoreCase);
      return op == ">" ? order > 0 : (order == 0) == (op == "=");
    }
  }

  /// <summary>
  /// The instances a query returned.
  /// </summary>
  public class ManagementObjectCollection : IEnumerable {
    private List<ManagementObject> objects;

    internal ManagementObjectCollection(List<ManagementObject> objects) {
      this.objects = objects;
    }

    public int Count {
      get { return this.objects.Count; }
    }

    public IEnumerator GetEnumerator() {
      return this.objects.GetEnumerator();
    }
  }

  /// <summary>
  /// One instance from a data file: an &lt;i&gt; element of a &lt;class&gt;, whose attributes are its properties (an
  /// empty one is null) and whose repeated child elements are string-array properties.
  /// </summary>
  public class ManagementBaseObject {
    internal ManagementBaseObject(XElement cls, XElement instance, string[] selected) {
      this.Properties = new PropertyDataCollection(Read(instance).Where(p => selected == null || selected.Contains(p.Name, StringComparer.OrdinalIgnoreCase)));
      XAttribute keys = cls.Attribute("keys");
      string className = (string)cls.Attribute("name");
      string relPath = keys == null ? null : className + "." + string.Join(",", keys.Value.Split(',').Select(k => k + "=\"" + (string)instance.Attribute(k) + "\""));
      this.SystemProperties = new PropertyDataCollection(new[] { new PropertyData("__CLASS", className), new PropertyData("__RELPATH", relPath) });
    }

    /// <summary>
    /// The value of a property, matched without case; a property the instance lacks throws NotFound.
    /// </summary>
    public object this[string propertyName] {
      get { return this.Properties[propertyName].Value; }
    }

    public PropertyDataCollection Properties { get; private set; }

    /// <summary>
    /// __CLASS, and __RELPATH built from the class's keys attribute.
    /// </summary>
    public PropertyDataCollection SystemProperties { get; private set; }

    /// <summary>
    /// Every property of an instance element, in file order.
    /// </summary>
    internal static IEnumerable<PropertyData> Read(XElement instance) {
      return instance.Attributes().Select(a => new PropertyData(a.Name.LocalName, a.Value.Length == 0 ? null : a.Value))
        .Concat(instance.Elements().GroupBy(e => e.Name.LocalName).Select(g => new PropertyData(g.Key, g.Select(e => e.Value).ToArray())));
    }
  }

  /// <summary>
  /// A WMI instance.
  /// </summary>
  public class ManagementObject : ManagementBaseObject {
    internal ManagementObject(XElement cls, XElement instance, string[] selected) : base(cls, instance, selected) {
    }
  }

  /// <summary>
  /// The properties of an instance.
  /// </summary>
  public class PropertyDataCollection : IEnumerable {
    private List<PropertyData> properties;

    internal PropertyDataCollection(IEnumerable<PropertyData> properties) {
      this.properties = properties.ToList();
    }

    /// <summary>
    /// A property by name, matched without case; throws NotFound when absent.
    /// </summary>
    public PropertyData this[string propertyName] {
      get {
        PropertyData data = this.properties.FirstOrDefault(p => p.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase));
        if (data == null) {
          throw new ManagementException(ManagementStatus.NotFound, "Not found ");
        }
        return data;
      }
    }

    public IEnumerator GetEnumerator() {
      return this.properties.GetEnumerator();
    }
  }

  /// <summary>
  /// A property's name and value (a string, a string array or null).
  /// </summary>
  public class PropertyData {
    internal PropertyData(string name, object value) {
      this.Name = name;
      this.Value = value;
    }

    public string Name { get; private set; }
    public object Value { get; private set; }
  }

  /// <summary>
  /// Converts WMI (DMTF) date text, yyyyMMddHHmmss.ffffff+UUU with UUU the offset from UTC in minutes.
  /// </summary>
  public static class ManagementDateTimeConverter {
    /// <summary>
    /// The local time of a DMTF date; null or malformed text throws ArgumentOutOfRangeException.
    /// </summary>
    public static DateTime ToDateTime(string dmtfDate) {
      DateTime time;
      int microseconds, offset;
      if (dmtfDate == null || dmtfDate.Length != 25 || !DateTime.TryParseExact(dmtfDate.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
        || !int.TryParse(dmtfDate.Substring(15, 6), NumberStyles.None, CultureInfo.InvariantCulture, out microseconds)
        || !int.TryParse(dmtfDate.Substring(21), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset)) {
        throw new ArgumentOutOfRangeException("dmtfDate");
      }
      return new DateTimeOffset(time.AddTicks(microseconds * 10L), TimeSpan.FromMinutes(offset)).LocalDateTime;
    }
  }
}
