/*
 * Reserves the next block start for a named key by upserting a row in the MySQL hilo_generator
 * table and reading the result back over the context's own connection and transaction; a connection
 * opened here is closed again before returning.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Sysato.Sample.Impl
{
    public class HiloGenerator
    {
        private readonly DbContext _dbContext;
        private readonly string _hiloKey;
        public HiloGenerator(DbContext dbContext, string hiloKey)
        {
            _dbContext = dbContext;
            _hiloKey = hiloKey;
        }

        public long GetNewValue()
        {
            // A new key is inserted with value 1 and 1 is returned; an existing key has 10 added
            // and the new value returned, so successive calls for one key give 1, 11, 21.
            var sql = @"set @value = 1;
INSERT INTO hilo_generator (name, value) VALUES(@hiloKey, @value) ON DUPLICATE KEY UPDATE value = @value := value +10;
select @value";

            var conn = _dbContext.Database.GetDbConnection();
            try
            {
                var cmd = conn.CreateCommand();
                _dbContext.Database.OpenConnection();
                cmd.Transaction = _dbContext.Database.CurrentTransaction?.GetDbTransaction();
                cmd.CommandText = sql;
                var keyParameter = cmd.CreateParameter();
                keyParameter.ParameterName = "@hiloKey";
                keyParameter.Value = _hiloKey;
                cmd.Parameters.Add(keyParameter);
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                {
                    _dbContext.Database.CloseConnection();
                }
            }
        }
    }
}
