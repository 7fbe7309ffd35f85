/*
 * Builds parameterized INSERT and UPDATE statements on one command made from the database's
 * connection. Each setField call appends a column name and binds its value as @v plus that
 * column's position. excUpdate or excInsert then turns the collected list into SQL and runs it.
 * The list and parameters persist across executions until clear, which also disposes the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;

namespace SqliteDb
{
    public class TableOpt
    {
        private SQLiteCommand command;
        private List<string> fieldList;
        private StringBuilder sb;
      public  TableOpt(SqliteDatabase db)
        {
            fieldList = new List<string>();
            sb = new StringBuilder();
            // db.connect must be non-null; this line is outside any try, so a failure throws from
            // the constructor.
            command = db.connect.CreateCommand();
        }

      public void clear()
      {
          try
          {
              fieldList.Clear();
              command.Parameters.Clear();
              command.Dispose();
          }
          catch(Exception ex)
          {
              SqliteTrace.trace(ex);
          }
      }

      public void setField(string fieldName, object value)
      {
          try
          {
              // The parameter name comes from the count before Add, so @vN always matches
              // fieldList[N]: setting name then age binds @v0 and @v1.
              int n = fieldList.Count;
              fieldList.Add(fieldName);
              command.Parameters.AddWithValue("@v" + n, value);
          }
          catch(Exception ex)
          {
              SqliteTrace.trace(ex);
          }
      }

     public int excUpdate(string tableName,string whereArg)
      {
          try
          {
              // Returns 0 both with no fields and on failure, so 0 alone does not show which.
              if(fieldList.Count <= 0)
              {
                  return 0;
              }
              sb.Clear();
              sb.Append("UPDATE ");
              sb.Append(tableName);
              sb.Append(" SET ");
              for(int n = 0;n<fieldList.Count;n++)
              {
                  if (n > 0)
                  {
                      sb.Append(",");
                  }
                  sb.Append(fieldList[n]);
                  sb.Append("=");
                  sb.Append("@v" + n);
              }
              // A blank or whitespace-only whereArg adds no WHERE clause, so the update touches
              // every row.
              if(!string.IsNullOrWhiteSpace(whereArg))
              {
                  sb.Append(" WHERE ");
                  sb.Append(whereArg);
              }
              
              // With name and age set and whereArg id=1 this gives UPDATE t SET name=@v0,age=@v1
              // WHERE id=1. Only values are parameters; the table, column names and whereArg go in
              // as given.
              command.CommandText = sb.ToString();
              
              return command.ExecuteNonQuery();
          }
          catch(Exception ex)
          {
              SqliteTrace.trace(ex);
              return 0;
          }
      }

      public int excInsert(string tableName)
      {
          try
          {
              if(fieldList.Count <= 0)
              {
                  return 0;
              }
              sb.Clear();
              sb.Append("INSERT INTO ");
              sb.Append(tableName);
              sb.Append("(");
              for(int n = 0;n<fieldList.Count;n++)
              {
                  if(n > 0)
                  {
                      sb.Append(",");
                  }
                  sb.Append(fieldList[n]);
              }
              sb.Append(")");
              sb.Append(" VALUES(");
              for(int n = 0;n<fieldList.Count;n++)
              {
                  if (n > 0)
                  {
                      sb.Append(",");
                  }
                  sb.Append("@v" + n);
              }
              sb.Append(")");
              // The same fields give INSERT INTO t(name,age) VALUES(@v0,@v1).
              command.CommandText = sb.ToString();
              return command.ExecuteNonQuery();
          }
          catch(Exception ex)
          {
              SqliteTrace.trace(ex);
              return 0;
          }
      }
    }
}
