/*
 * Directory entry contract with group membership as an untyped list, a display name, a creation
 * time and a logon.
 */
using System;
using System.Collections;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IDirectory : IBase {
    IList GroupMembership { get; set; }
    string DisplayName { get; set; }
    DateTime Created { get; set; }
    string Logon { get; set; }
  }
}
