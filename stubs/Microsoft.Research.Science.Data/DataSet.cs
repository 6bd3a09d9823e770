// Stand-in for the Scientific DataSet library (namespace Microsoft.Research.Science.Data): a data set is one NetCDF
// file, created, added to or read through the NetCDF C library (NetCdf.cs). Attributes become Metadata, variables
// become Variables. Outside ReadOnly mode every attribute set and every variable added is written to the file at
// once, so the file is complete without a closing call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Research.Science.Data
{
    /// <summary>
    /// How DataSet.Open treats the file.
    /// </summary>
    public enum ResourceOpenMode
    {
        /// <summary>A new, empty file replaces any file of that name.</summary>
        Create,
        /// <summary>An existing file is opened to be added to; a missing one is created.</summary>
        OpenOrCreate,
        /// <summary>An existing file is opened for reading only.</summary>
        ReadOnly
    }

    /// <summary>
    /// Attributes of a data set or of a variable, by name. A value set is also written to the file, unless the data
    /// set was opened ReadOnly.
    /// </summary>
    public class MetadataDictionary
    {
        private readonly Dictionary<string, object> entries = new Dictionary<string, object>();
        private readonly Action<string, object> write;

        internal MetadataDictionary(Action<string, object> write)
        {
            this.write = write;
        }

        public object this[string key]
        {
            get { return entries[key]; }
            set
            {
                write?.Invoke(key, value);
                entries[key] = value;
            }
        }

        public bool ContainsKey(string key)
        {
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// A copy of the entries.
        /// </summary>
        public IDictionary<string, object> AsDictionary()
        {
            return new Dictionary<string, object>(entries);
        }

        /// <summary>
        /// Takes an entry read from the file, without writing it back.
        /// </summary>
        internal void Load(string key, object value)
        {
            entries[key] = value;
        }
    }

    /// <summary>
    /// A variable of the file. Its Metadata holds its attributes and, under "Name", its name.
    /// </summary>
    public class Variable
    {
        private readonly string path;

        internal Variable(string path, string name, bool readOnly)
        {
            this.path = path;
            Name = name;
            Metadata = new MetadataDictionary(readOnly ? null : (Action<string, object>)((key, value) => NetCdf.WriteAttribute(path, name, key, value)));
            Metadata.Load("Name", name);
        }

        public string Name { get; }

        public MetadataDictionary Metadata { get; }

        /// <summary>
        /// All the values, read from the file into an array of the variable's own type (float[] for a 1-D float
        /// variable).
        /// </summary>
        public Array GetData()
        {
            return NetCdf.ReadVariable(path, Name);
        }
    }

    /// <summary>
    /// A variable added with values of type DataType.
    /// </summary>
    public class Variable<DataType> : Variable
    {
        internal Variable(string path, string name) : base(path, name, false)
        {
        }
    }

    /// <summary>
    /// One NetCDF file: its global attributes and its variables.
    /// </summary>
    public class DataSet : IDisposable
    {
        private readonly string path;
        private readonly List<Variable> variables = new List<Variable>();

        private DataSet(string path, bool readOnly)
        {
            this.path = path;
            Metadata = new MetadataDictionary(readOnly ? null : (Action<string, object>)((key, value) => NetCdf.WriteAttribute(path, null, key, value)));
            int ncid = NetCdf.Open(path, false);
            try
            {
                NetCdf.ReadAttributes(ncid, NetCdf.Global, Metadata);
                NetCdf.Check(NetCdf.nc_inq_nvars(ncid, out int nvars));
                for (int varid = 0; varid < nvars; varid++)
                {
                    Variable variable = new Variable(path, NetCdf.VariableName(ncid, varid), readOnly);
                    NetCdf.ReadAttributes(ncid, varid, variable.Metadata);
                    variables.Add(variable);
                }
            }
            finally { NetCdf.nc_close(ncid); }
        }

        /// <summary>
        /// Opens the NetCDF file at the path given (the callers pass plain file paths).
        /// </summary>
        public static DataSet Open(string uri, ResourceOpenMode openMode)
        {
            if (openMode == ResourceOpenMode.Create || (openMode == ResourceOpenMode.OpenOrCreate && !File.Exists(uri)))
                NetCdf.Create(uri);
            return new DataSet(uri, openMode == ResourceOpenMode.ReadOnly);
        }

        public MetadataDictionary Metadata { get; }

        /// <summary>
        /// The variables in file order, then those added.
        /// </summary>
        public IEnumerable<Variable> Variables
        {
            get { return variables; }
        }

        public Variable this[string variableName]
        {
            get { return variables.First(v => v.Name == variableName); }
        }

        /// <summary>
        /// Writes a new variable over the named dimensions (one per rank of the array; a new dimension takes the
        /// array's length) and returns it, so its attributes can be set through its Metadata.
        /// </summary>
        public Variable<DataType> AddVariable<DataType>(string varName, Array array, params string[] dims)
        {
            NetCdf.WriteVariable(path, varName, array, dims);
            Variable<DataType> variable = new Variable<DataType>(path, varName);
            variables.Add(variable);
            return variable;
        }

        /// <summary>
        /// Nothing is left to write: every change reached the file when it was made.
        /// </summary>
        public void Commit()
        {
        }

        /// <summary>
        /// No handle is held between calls, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
