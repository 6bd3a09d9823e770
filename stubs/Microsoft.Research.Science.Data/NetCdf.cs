// Part of the stand-in for the Scientific DataSet library (Microsoft.Research.Science.Data): the calls into the
// NetCDF C library (libnetcdf; under Mono, Stubs.dll.config maps "netcdf" to Debian's libnetcdf.so.19) that
// create, open, define, write and read the files. Every file is opened for one piece of work and closed again.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Research.Science.Data
{
    internal static class NetCdf
    {
        internal const int Global = -1;   // NC_GLOBAL: the attributes of the file itself
        internal const int Char = 2;      // NC_CHAR: text attributes
        private const int NoWrite = 0, Write = 1, NetCdf4 = 0x1000;

        // CLR element types by NetCDF type number (NC_BYTE = 1 ... NC_UINT64 = 11); text (NC_CHAR) is read as strings.
        private static readonly Type[] ClrTypes = { null, typeof(sbyte), null, typeof(short), typeof(int), typeof(float),
            typeof(double), typeof(byte), typeof(ushort), typeof(uint), typeof(long), typeof(ulong) };

        [DllImport("netcdf")] internal static extern int nc_create(string path, int cmode, out int ncid);
        [DllImport("netcdf")] internal static extern int nc_open(string path, int mode, out int ncid);
        [DllImport("netcdf")] internal static extern int nc_close(int ncid);
        [DllImport("netcdf")] internal static extern int nc_redef(int ncid);
        [DllImport("netcdf")] internal static extern int nc_enddef(int ncid);
        [DllImport("netcdf")] internal static extern IntPtr nc_strerror(int status);
        [DllImport("netcdf")] internal static extern int nc_def_dim(int ncid, string name, IntPtr length, out int dimid);
        [DllImport("netcdf")] internal static extern int nc_inq_dimid(int ncid, string name, out int dimid);
        [DllImport("netcdf")] internal static extern int nc_inq_dimlen(int ncid, int dimid, out IntPtr length);
        [DllImport("netcdf")] internal static extern int nc_def_var(int ncid, string name, int type, int ndims, int[] dimids, out int varid);
        [DllImport("netcdf")] internal static extern int nc_inq_nvars(int ncid, out int nvars);
        [DllImport("netcdf")] internal static extern int nc_inq_varid(int ncid, string name, out int varid);
        [DllImport("netcdf")] internal static extern int nc_inq_varname(int ncid, int varid, byte[] name);
        [DllImport("netcdf")] internal static extern int nc_inq_vartype(int ncid, int varid, out int type);
        [DllImport("netcdf")] internal static extern int nc_inq_varndims(int ncid, int varid, out int ndims);
        [DllImport("netcdf")] internal static extern int nc_inq_vardimid(int ncid, int varid, int[] dimids);
        [DllImport("netcdf")] internal static extern int nc_inq_varnatts(int ncid, int varid, out int natts);
        [DllImport("netcdf")] internal static extern int nc_put_var(int ncid, int varid, IntPtr data);
        [DllImport("netcdf")] internal static extern int nc_get_var(int ncid, int varid, IntPtr data);
        [DllImport("netcdf")] internal static extern int nc_inq_attname(int ncid, int varid, int attnum, byte[] name);
        [DllImport("netcdf")] internal static extern int nc_inq_att(int ncid, int varid, string name, out int type, out IntPtr length);
        [DllImport("netcdf")] internal static extern int nc_put_att(int ncid, int varid, string name, int type, IntPtr length, IntPtr data);
        [DllImport("netcdf")] internal static extern int nc_get_att(int ncid, int varid, string name, IntPtr data);

        /// <summary>
        /// Throws with the library's own message when a call did not succeed.
        /// </summary>
        internal static void Check(int status)
        {
            if (status != 0) throw new IOException(Marshal.PtrToStringAnsi(nc_strerror(status)));
        }

        /// <summary>
        /// Creates an empty netCDF-4 file, replacing any file of that name.
        /// </summary>
        internal static void Create(string path)
        {
            Check(nc_create(path, NetCdf4, out int ncid));
            Check(nc_close(ncid));
        }

        internal static int Open(string path, bool write)
        {
            Check(nc_open(path, write ? Write : NoWrite, out int ncid));
            return ncid;
        }

        /// <summary>
        /// Runs a call on the memory of an array, pinned for the time of the call.
        /// </summary>
        private static void Pinned(Array array, Func<IntPtr, int> call)
        {
            GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            try { Check(call(handle.AddrOfPinnedObject())); }
            finally { handle.Free(); }
        }

        private static Type ClrType(int type)
        {
            Type clrType = type < ClrTypes.Length ? ClrTypes[type] : null;
            if (clrType == null) throw new NotSupportedException("NetCDF type " + type + " is not supported");
            return clrType;
        }

        private static int NcType(Type clrType)
        {
            int type = Array.IndexOf(ClrTypes, clrType);
            if (type < 0) throw new NotSupportedException(clrType + " has no NetCDF type");
            return type;
        }

        /// <summary>
        /// Name of a variable or attribute from the buffer the library filled (at most NC_MAX_NAME bytes and a NUL).
        /// </summary>
        private static string Name(byte[] buffer)
        {
            return Encoding.UTF8.GetString(buffer, 0, Array.IndexOf(buffer, (byte)0));
        }

        internal static string VariableName(int ncid, int varid)
        {
            byte[] name = new byte[257];
            Check(nc_inq_varname(ncid, varid, name));
            return Name(name);
        }

        /// <summary>
        /// Loads the attributes of a variable (or of the file, with Global) into a metadata dictionary: text as a
        /// string, a single number as that number, several numbers as an array.
        /// </summary>
        internal static void ReadAttributes(int ncid, int varid, MetadataDictionary metadata)
        {
            Check(nc_inq_varnatts(ncid, varid, out int natts));
            for (int i = 0; i < natts; i++)
            {
                byte[] buffer = new byte[257];
                Check(nc_inq_attname(ncid, varid, i, buffer));
                string name = Name(buffer);
                Check(nc_inq_att(ncid, varid, name, out int type, out IntPtr length));
                Array data = Array.CreateInstance(type == Char ? typeof(byte) : ClrType(type), (int)length);
                Pinned(data, p => nc_get_att(ncid, varid, name, p));
                metadata.Load(name, type == Char ? Encoding.UTF8.GetString((byte[])data) : data.Length == 1 ? data.GetValue(0) : data);
            }
        }

        /// <summary>
        /// Writes one attribute of a variable (or of the file, with a null variable name): a string as text, a number
        /// or an array of numbers with their own type.
        /// </summary>
        internal static void WriteAttribute(string path, string variableName, string key, object value)
        {
            Array data = value as Array;
            if (value is string text)
                data = Encoding.UTF8.GetBytes(text);
            else if (data == null)
            {
                data = Array.CreateInstance(value.GetType(), 1);
                data.SetValue(value, 0);
            }
            int type = value is string ? Char : NcType(data.GetType().GetElementType());
            int ncid = Open(path, true);
            try
            {
                int varid = Global;
                if (variableName != null) Check(nc_inq_varid(ncid, variableName, out varid));
                Check(nc_redef(ncid));
                Pinned(data, p => nc_put_att(ncid, varid, key, type, (IntPtr)data.Length, p));
            }
            finally { nc_close(ncid); }
        }

        /// <summary>
        /// Defines a variable of the array's element type over the named dimensions, one per rank of the array, and
        /// writes the array into it. A dimension that does not exist yet is made with the array's length; one that
        /// exists must have that length.
        /// </summary>
        internal static void WriteVariable(string path, string name, Array data, string[] dims)
        {
            int ncid = Open(path, true);
            try
            {
                Check(nc_redef(ncid));
                int[] dimids = new int[dims.Length];
                for (int i = 0; i < dims.Length; i++)
                {
                    if (nc_inq_dimid(ncid, dims[i], out dimids[i]) != 0)
                        Check(nc_def_dim(ncid, dims[i], (IntPtr)data.GetLength(i), out dimids[i]));
                    else
                    {
                        Check(nc_inq_dimlen(ncid, dimids[i], out IntPtr length));
                        if ((int)length != data.GetLength(i))
                            throw new ArgumentException("Variable " + name + " has " + data.GetLength(i) + " values along " + dims[i] + ", which has " + length);
                    }
                }
                Check(nc_def_var(ncid, name, NcType(data.GetType().GetElementType()), dims.Length, dimids, out int varid));
                Check(nc_enddef(ncid));
                Pinned(data, p => nc_put_var(ncid, varid, p));
            }
            finally { nc_close(ncid); }
        }

        /// <summary>
        /// Reads the whole of a variable into an array of its own type, with one rank per dimension.
        /// </summary>
        internal static Array ReadVariable(string path, string name)
        {
            int ncid = Open(path, false);
            try
            {
                Check(nc_inq_varid(ncid, name, out int varid));
                Check(nc_inq_vartype(ncid, varid, out int type));
                Check(nc_inq_varndims(ncid, varid, out int ndims));
                int[] dimids = new int[ndims];
                Check(nc_inq_vardimid(ncid, varid, dimids));
                int[] lengths = dimids.Select(dimid => { Check(nc_inq_dimlen(ncid, dimid, out IntPtr length)); return (int)length; }).ToArray();
                Array data = Array.CreateInstance(ClrType(type), lengths);
                Pinned(data, p => nc_get_var(ncid, varid, p));
                return data;
            }
            finally { nc_close(ncid); }
        }
    }
}
