/*
 * Flag enums with the same names and values as those in Interfaces, but they are separate types,
 * so moving a value between them needs a cast.
 */
using System;

namespace DORRELIO.Enterprise.Core.Objects {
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
}
