/*
 * Empty stand-in for the outside assembly DORRELIO.Enterprise.CommonTools.Logging, which the update
 * library (012) ships beside SyncUpdate.exe. Nothing in this tree calls into it, so it holds no
 * types; it is built only to be embedded in 012 and extracted by Update.PerformUpdate.
 */
using System.Reflection;

[assembly: AssemblyTitle("DORRELIO.Enterprise.CommonTools.Logging")]
