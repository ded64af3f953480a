/*
 * Runs the DbMgr window as a single instance, using a named auto-reset event as the marker: a
 * second launch finds the event already present, sets it and returns at once. The first launch
 * installs two handlers and then opens the form. One handler covers UI-thread exceptions and the
 * other covers exceptions raised anywhere in the application domain. Both append the exception to
 * the error log, show a message and call Application.Exit. UI-thread database errors get their own
 * message, which adds a hint when PostgreSQL reports missing privileges.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using drarorio;
using System.Text;
using System.Data.Common;
using Npgsql;
using System.Security.Permissions;

namespace PELMENIA.DbMgr
{
  internal class Program
  {
    /// <summary>
    /// Held statically so the named event stays open, and so stays detectable by later launches,
    /// while this instance runs.
    /// </summary>
    public static EventWaitHandle startupEvent;

    public static void DbMgrMain()
    {
      bool createdNew;
      // createdNew comes back false when another process already holds an event under the same
      // name.
      startupEvent = new EventWaitHandle( false, EventResetMode.AutoReset, Options.dbMgrGUID, out createdNew );
      if ( !createdNew )
      {
        // Signals the running instance's event; this process then returns without showing any
        // window.
        startupEvent.Set();
        return;
      }

      Application.ThreadException += new ThreadExceptionEventHandler( Application_ThreadException );
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( CurrentDomain_UnhandledException );
      // CatchException sends UI-thread exceptions to Application_ThreadException instead of the
      // default dialog; this has to be set before Application.Run.
      Application.SetUnhandledExceptionMode( UnhandledExceptionMode.CatchException );
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault( false );
      Application.Run( new DbMgrForm() );
    }

    private static void Application_ThreadException( object sender, ThreadExceptionEventArgs e )
    {
      LogException( e.Exception );
      if ( e.Exception is DbException )
        ShowDbException( (DbException)e.Exception );
      else
        ShowLoggedException( e.Exception );
      Application.Exit();
    }

    private static void CurrentDomain_UnhandledException( object sender, UnhandledExceptionEventArgs e )
    {
      LogException( (Exception)e.ExceptionObject );
      ShowLoggedException( (Exception)e.ExceptionObject );
      Application.Exit();
    }

    private static void LogException( Exception e )
    {
      // The true argument opens the log in append mode, so each failure adds an entry and earlier
      // ones are kept.
      using ( StreamWriter writer = new StreamWriter( Headers.ErrorLogFileName, true, Encoding.Default ) )
      {
        writer.WriteLine( string.Format( "[{0}]: {1} DbMgr\r\n", DateTime.Now.ToString( "dd MMMM yyyy, HH:mm:ss" ), Language.Translate( "Error" ) ) );
        writer.WriteLine( e.ToString() );
        writer.WriteLine( "\r\n\r\n" );
      }
    }

    private static void ShowLoggedException( Exception e )
    {
      MessageBox.Show( string.Format( Language.Translate( "UnexpectedError_InformationStoredInFile_Terminate" ), Path.GetFileName( Headers.ErrorLogFileName ), e.ToString() ),
        Language.Translate( "Error" ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
    }

    public static void ShowDbException( DbException e )
    {
      // SQLSTATE 42501 is PostgreSQL's insufficient_privilege code; only that case gets the extra
      // hint line.
      if ( e is PostgresException && ( (PostgresException)e ).SqlState == "42501" )
      {
        MessageBox.Show( e.Message + "\t\n\n" + Language.Translate( "PerhapsUseStandardUser" ) + "\t", Language.Translate( "DatabaseError" ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
        return;
      }
      MessageBox.Show( e.Message + "\t", Language.Translate( "DatabaseError" ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
    }
  }
}
