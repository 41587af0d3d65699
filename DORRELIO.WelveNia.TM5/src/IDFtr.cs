/*
 * Declares the event delegate signature taking a sender and IDFtrEventArgs.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using DORRELIO.WelveNia.TM5;
namespace DORRELIO.WelveNia.TM5 
{
	public delegate void IDFtrEventHandler(Object Sender, IDFtrEventArgs e);
}
