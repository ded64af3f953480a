using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using PELMENIA;
using Xunit;

// Database manager: the calls DbMgrForm makes on its database (Ur03DataBase2 through IDbMgr),
// against the GPS server stand-in (stubs/gpsd/start.sh) on 127.0.0.1:$PGPORT (55432 if unset).
public class DbMgrTests
{
    static readonly Type IDbMgr = typeof(Ur03Device).Assembly.GetType("PELMENIA.IDbMgr");

    static object Db(string user, string password)
    {
        object db = Activator.CreateInstance(typeof(Ur03Device).Assembly.GetType("PELMENIA.Ur03DataBase2"), false);
        Call(db, "SetAuthData", "127.0.0.1", int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "55432"), user, password);
        Call(db, "Connect");
        return db;
    }

    static object Call(object db, string name, params object[] args)
    {
        // Unwrapping the reflection wrapper lets ThrowsAny<DbException> see the database's own
        // exception.
        try { return IDbMgr.GetMethod(name).Invoke(db, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    [Fact]
    public void UserIsAddedGivenADeviceAndDeletedAgain()
    {
        Assert.ThrowsAny<DbException>(() => Db("postgres", "wrong"));
        object db = Db("postgres", "postgres");
        const string user = "dbmgr_test";
        // Any user of this name is deleted first; the DbException raised when there is none is
        // ignored.
        try { Call(db, "dbMgrDeleteUser", user); } catch (DbException) { }

        Call(db, "dbMgrCreateUser", user, "secret1", 3);
        Call(db, "dbMgrSetAdminPri", user, true);
        Assert.Contains(user, (List<string>)Call(db, "dbMgrGetUserList"));
        Assert.Equal(3, Call(db, "dbMgrGetUserConnLimit", user));
        Assert.Equal(true, Call(db, "dbMgrGetAdminPri", user));
        Assert.Empty((List<Ur03Device>)Call(db, "dbMgrGetUserDeviceList", user));

        Ur03Device device = ((List<Ur03Device>)Call(db, "dbMgrGetDeviceList"))[0];
        Call(db, "dbMgrAddDeviceToUser", user, device.Imei);
        List<Ur03Device> own = (List<Ur03Device>)Call(db, "dbMgrGetUserDeviceList", user);
        Assert.Equal(new[] { device.Imei }, own.ConvertAll(d => d.Imei));
        // Connecting as the new user proves the password was set; the connection is disposed at
        // once.
        Call(Db(user, "secret1"), "Dispose");

        Call(db, "dbMgrSetUserPassword", user, "secret2");
        Call(db, "dbMgrSetUserConnLimit", user, -1);
        Call(db, "dbMgrSetAdminPri", user, false);
        Assert.Equal(-1, Call(db, "dbMgrGetUserConnLimit", user));
        Assert.Equal(false, Call(db, "dbMgrGetAdminPri", user));
        // After the password change, the old password must be refused.
        Assert.ThrowsAny<DbException>(() => Db(user, "secret1"));

        Call(db, "dbMgrDeleteDeviceFromUser", user, device.Imei);
        Assert.Empty((List<Ur03Device>)Call(db, "dbMgrGetUserDeviceList", user));
        Call(db, "dbMgrDeleteUser", user);
        Assert.DoesNotContain(user, (List<string>)Call(db, "dbMgrGetUserList"));
        Call(db, "Dispose");
    }
}
