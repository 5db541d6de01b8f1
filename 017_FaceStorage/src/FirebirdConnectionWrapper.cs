/*
 * Holds at most one Firebird connection for a database location, opened on demand through
 * FirebirdConnectionFactory and guarded by the isOpened flag. Open does nothing if the connection
 * is already open and turns any failure into false. GetConnection throws until Open has succeeded,
 * and Close releases the connection through the factory and then disposes it. Dispose just calls
 * Close, so a using block releases the connection.
 */
using System;
using System.Data;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage {
internal class FirebirdConnectionWrapper : ArchiveSearch.IDatabaseReference, IDisposable
    {

    private readonly Diagnostics2.DatabaseLocation databaseLocation;

    public FirebirdConnectionWrapper(Diagnostics2.DatabaseLocation location)

        {
        databaseLocation = location;
        }

    public bool IsOpen()
        {
        return CheckIsOpen();
        }

    private FbConnection connection;

    public FbConnection GetConnection()
        {

        if (!isOpened)
            {

            throw new System.InvalidOperationException("Connection is not opened.");
            }

        return connection;
        }

    private bool isOpened;

    public bool Open()
        {

        try
            {

            if (isOpened)
                {
                return true;
                }

            FirebirdConnectionFactory factory = new FirebirdConnectionFactory(databaseLocation);

            connection = factory.OpenConnection(1,30);

            isOpened = true;

            return true;

            }
        catch (System.Exception)
            {

            return false;
            }


        }

    public void Close()
        {

        if (!isOpened)
            {

            return;
            }

        FirebirdConnectionFactory.CloseConnection(connection);

        // Disposal follows the factory's close step. The flag and field are reset afterwards so
        // that a later Open creates a fresh connection.
        connection?.Dispose();

        isOpened = false;

        connection = null;

        }

    public void Dispose()
        {

        Close();

        }

    private bool CheckIsOpen()
        {
        if (!isOpened)
            {
            return false;
            }

        // Besides the flag, the live ConnectionState must include Open, so a connection whose
        // state has changed since opening reports false.
        return connection.State.HasFlag(ConnectionState.Open);
        }

    }

}
