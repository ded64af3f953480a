/*
 * Declares database administration operations: setting auth data and connecting, listing devices
 * and users, creating and deleting users, linking devices to users by IMEI, and reading or
 * changing each user's password, connection limit and admin flag.
 */
using System.Collections.Generic;

namespace PELMENIA
{
    interface IDbMgr
    {
        void SetAuthData(string host, int port, string userName, string password);
        void Connect();
        /// <summary>
        /// Dispose is declared here directly and IDbMgr does not extend IDisposable, so a variable
        /// typed as IDbMgr cannot be used in a using statement.
        /// </summary>
        void Dispose();

        List<Ur03Device> dbMgrGetDeviceList();
        List<string> dbMgrGetUserList();
        void dbMgrCreateUser(string userName, string userPassword, int connLimit);
        void dbMgrDeleteUser(string userName);

        List<Ur03Device> dbMgrGetUserDeviceList(string userName);
        void dbMgrAddDeviceToUser(string userName, IMEI imei);
        void dbMgrDeleteDeviceFromUser(string userName, IMEI imei);
        
        void dbMgrSetUserPassword(string userName, string newUserPassword);
        
        int dbMgrGetUserConnLimit(string userName);
        void dbMgrSetUserConnLimit(string userName, int newConnLimit);

        bool dbMgrGetAdminPri(string userName);
        void dbMgrSetAdminPri(string userName, bool adminPri);
    }
}
