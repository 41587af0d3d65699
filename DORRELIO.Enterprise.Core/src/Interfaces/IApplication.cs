/*
 * Contract for an application record with a name, a version, and platform and user-interface
 * flags.
 */
using System;

namespace DORRELIO.Enterprise.Core.Interfaces {
  /// <summary>
  /// Values are powers of two, so they combine bitwise: Win32 | DotNet2_0 is 17.
  /// </summary>
  [Flags()]
  public enum ApplicationPlatform {
    Win32 = 1,
    MFC = 2,
    DotNet1_0 = 4,
    DotNet1_1 = 8,
    DotNet2_0 = 16
  }

  [Flags()]
  public enum ApplicationUserInterface {
    WindowsForms = 1,
    WebForms = 2,
    Console = 4,
    MobileDevices = 8
  }

  public interface IApplication : IBase {
    string Name { get; set; }
    string Version { get; set; }
    ApplicationPlatform Platform { get; set; }
    ApplicationUserInterface UserInterface { get; set; }
  }
}
