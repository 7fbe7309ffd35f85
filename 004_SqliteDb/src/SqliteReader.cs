/*
 * Thin wrapper over an SQLiteDataReader returned by the execReader methods. read advances one row
 * at a time, and the getters take either a zero-based column position or a column name. Nothing
 * here catches exceptions, unlike the rest of the library. A bad index, an unknown name, a wrong
 * type or a NULL read through a typed getter throws to the caller.
 */
using System;
using System.Text;
using System.Data.SQLite;

namespace SqliteDb
{
    public class SqliteReader
    {
        private SQLiteDataReader reader;

       public SqliteReader(SQLiteDataReader r)
        {
            reader = r;
        }

      public  void close()
        {
            reader.Close();
        }

      /// <summary>
      /// Returns false once the rows run out; call it once before reading the first row.
      /// </summary>
      public bool read()
        {
            return reader.Read();
        }

      /// <summary>
      /// Check this before a typed getter, which cannot return a NULL column as a value.
      /// </summary>
      public bool isNull(int pos)
      {
          return reader.IsDBNull(pos);
      }

        public bool getBool(int pos)
        {
            return reader.GetBoolean(pos);
        }

        public char getChar(int pos)
        {
            return reader.GetChar(pos);
        }

        public byte getByte(int pos)
        {
            return reader.GetByte(pos);
        }

        public Int16 getInt16(int pos)
        {
            return reader.GetInt16(pos);
        }

        public Int32 getInt32(int pos)
        {
            return reader.GetInt32(pos);
        }

        public Int64 getInt64(int pos)
        {
            return reader.GetInt64(pos);
        }

        public string getString(int pos)
        {
            return reader.GetString(pos);
        }

        public float getFloat(int pos)
        {
            return reader.GetFloat(pos);
        }

        public double getDouble(int pos)
        {
            return reader.GetDouble(pos);
        }

        public int getValues(object[] values)
        {
            return reader.GetValues(values);
        }

        /// <summary>
        /// Standard IDataRecord chunked read: copies up to length bytes from fieldOffset into
        /// buffer at bufferOffset and returns the count copied.
        /// </summary>
        public long getBytes(int pos, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {
            return reader.GetBytes(pos, fieldOffset, buffer, bufferOffset, length);
        }

        public long getChars(int pos, long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            return reader.GetChars(pos, fieldOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Same chunked read, starting at the beginning of the field.
        /// </summary>
        public long getBytes(int pos, byte[] buffer, int bufferOffset, int length)
        {
            return reader.GetBytes(pos, 0, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Reads the whole value at once; the cast works only when the column holds a BLOB, which
        /// the driver returns as byte[].
        /// </summary>
        public byte[] getBytes(int pos)
        {
            return (byte[])reader.GetValue(pos);
        }

        public char[] getChars(int pos)
        {
            return (char[])reader.GetValue(pos);
        }

        public object getValue(int pos)
        {
            return reader.GetValue(pos);
        }

        /// <summary>
        /// Name lookups go through the indexer and an unboxing cast, which needs the exact stored
        /// type. A value boxed as Int64 cannot be read by getInt32, and a NULL arrives as DBNull
        /// and throws.
        /// </summary>
        public bool getBool(string fieldName)
        {
            return (bool)reader[fieldName];
        }

        public char getChar(string fieldName)
        {
            return (char)reader[fieldName];
        }

        public byte getByte(string fieldName)
        {
            return (byte)reader[fieldName];
        }

        public Int16 getInt16(string fieldName)
        {
            return (Int16)reader[fieldName];
        }

        public Int32 getInt32(string fieldName)
        {
            return (Int32)reader[fieldName];
        }

        public Int64 getInt64(string fieldName)
        {
            return (Int64)reader[fieldName];
        }

        public string getString(string fieldName)
        {
            return (string)reader[fieldName];
        }

        public float getFloat(string fieldName)
        {
            return (float)reader[fieldName];
        }

        public double getDouble(string fieldName)
        {
            return (double)reader[fieldName];
        }

        public byte[] getBytes(string fieldName)
        {
            return (byte[])reader[fieldName];
        }

        public char[] getChars(string fieldname)
        {
            return (char[])reader[fieldname];
        }

        public object getValue(string fieldname)
        {
            return reader[fieldname];
        }
    }
}
