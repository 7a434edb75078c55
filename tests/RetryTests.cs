/*
 * Drives RetryConnectionFailures through a subclass that counts how many times the wrapped work
 * runs. One test points at a listener that accepts but never replies, so each login times out with
 * SqlException -2, and expects four attempts before the exception escapes. The other calls a
 * missing procedure on the database started by StandIn and expects the error after one attempt.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace PelvoZa.DataAccess.Tests
{
    public class RetryTests
    {
        /// <summary>
        /// A subclass that runs one stored procedure through RetryConnectionFailures and counts the
        /// attempts.
        /// </summary>
        private class RetryingCensusData : DAL_CensusData
        {
            public int attempts;

            public int Run(string connectionString, string procedure)
            {
                // Each attempt opens a new connection, and the using block disposes it even when
                // Open or the call throws.
                return RetryConnectionFailures(() =>
                {
                    attempts++;
                    using (SqlConnection con = new SqlConnection(connectionString))
                    {
                        con.Open();
                        return new SqlCommand(procedure, con) { CommandType = CommandType.StoredProcedure }.ExecuteNonQuery();
                    }
                });
            }
        }

        [Fact]
        public void ATimeoutIsTriedFourTimesThenThrown()
        {
            // A listener that never answers, so each login times out with SqlException -2.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port, which the connection string reads back.
            silent.Start();
            RetryingCensusData dal = new RetryingCensusData();
            // Pooling=false makes every attempt a new login, and Connect Timeout=1 keeps four
            // timeouts short.
            string connectionString = "Data Source=127.0.0.1," + ((IPEndPoint)silent.LocalEndpoint).Port
                + ";User ID=sa;Password=x;Encrypt=false;Pooling=false;Connect Timeout=1";

            SqlException e = Assert.Throws<SqlException>(() => dal.Run(connectionString, "usp_tl10GetLayers10"));

            Assert.Equal(-2, e.Number);
            // Four runs in all: the first attempt and three retries.
            Assert.Equal(4, dal.attempts);
            silent.Stop();
        }

        [Fact]
        public void AnUnknownProcedureIsASqlExceptionThrownAtOnce()
        {
            // Dal() is called only to make sure the server on the configured port is running.
            StandIn.Dal();
            RetryingCensusData dal = new RetryingCensusData();
            string connectionString = ConfigurationManager.ConnectionStrings["PelvoZa.MapServer.Properties.Settings.Reap"].ConnectionString;

            SqlException e = Assert.Throws<SqlException>(() => dal.Run(connectionString, "usp_NoSuchProcedure"));

            Assert.Contains("usp_NoSuchProcedure", e.Message);
            // An error other than a timeout is expected to come back after a single attempt, with
            // no retry.
            Assert.Equal(1, dal.attempts);
        }
    }
}
