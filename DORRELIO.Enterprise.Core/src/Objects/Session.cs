/*
 * Plain data holders for a session and two richer kinds: NetworkSession adds the remote address
 * and host, and WebSession adds the referring URL and browser capabilities. Each constructor that
 * takes arguments passes the shared values up the chain, so WebSession's ten-argument constructor
 * fills Session first, then NetworkSession, then its own two fields. Setters store values as given
 * with no checks, so nulls and out-of-order dates are kept.
 */
using System;
using System.Net;
using System.Web;

using DORRELIO.Enterprise.Core.Interfaces;
using DORRELIO.Enterprise.Core.Configuration;

namespace DORRELIO.Enterprise.Core.Objects {
  /// <summary>
  /// Satisfies IBase through its ID property, which here also has a public setter, so the identity
  /// can be assigned after construction.
  /// </summary>
  public class Session : IBase {
    private UniqueID _ID;
    private Application _callingApplication;
    private bool _isValid;
    private DateTime _created;
    private DateTime _updated;
    private string _sessionXml;

    /// <summary>
    /// A blank session has no ID and is not valid. Both timestamps are DateTime.MinValue, and the
    /// XML is an empty string rather than null.
    /// </summary>
    public Session() {
      _ID = null;
      _callingApplication = null;
      _isValid = false;
      _created = DateTime.MinValue;
      _updated = DateTime.MinValue;
      _sessionXml = string.Empty;
    }

    public Session(UniqueID ID, Application callingApplication, bool isValid, DateTime created, DateTime updated, string sessionXml) {

      _ID = ID;
      _callingApplication = callingApplication;
      _isValid = isValid;
      _created = created;
      _updated = updated;
      _sessionXml = sessionXml;
    }

    public Application CallingApplication {
      get { return _callingApplication; }
      set { _callingApplication = value; }
    }

    public bool IsValid {
      get { return _isValid; }
      set { _isValid = value; }
    }

    public DateTime Created {
      get { return _created; }
      set { _created = value; }
    }

    public DateTime Updated {
      get { return _updated; }
      set { _updated = value; }
    }

    /// <summary>
    /// Virtual, so a subclass may change how the XML is read or stored; the base only keeps the
    /// string.
    /// </summary>
    public virtual string SessionXml {
      get { return _sessionXml; }
      set {
        _sessionXml = value;
      }
    }

    public UniqueID ID {
      get { return _ID; }
      set { _ID = value; }
    }
  }

  public class NetworkSession : Session {
    private IPAddress _remoteAddress;
    private string _remoteHost;

    /// <summary>
    /// Starts from the blank Session state and adds a null address and an empty host name.
    /// </summary>
    public NetworkSession() : base() {
      _remoteAddress = null;
      _remoteHost = string.Empty;
    }

    public NetworkSession(UniqueID ID, Application callingApplication, bool isValid, DateTime created, DateTime updated, string sessionXml, IPAddress remoteAddress, string remoteHost) : base(ID, callingApplication, isValid, created, updated, sessionXml) {
      _remoteAddress = remoteAddress;
      _remoteHost = remoteHost;
    }

    public IPAddress RemoteAddress {
      get { return _remoteAddress; }
      set { _remoteAddress = value; }
    }

    public string RemoteHost {
      get { return _remoteHost; }
      set { _remoteHost = value; }
    }
  }

  public class WebSession : NetworkSession {
    private string _referringUrl;
    private HttpBrowserCapabilities _browserCapabilities;

    /// <summary>
    /// Chains through both base constructors, then leaves the referrer empty and the browser
    /// capabilities null.
    /// </summary>
    public WebSession() : base() {
      _referringUrl = string.Empty;
      _browserCapabilities = null;
    }

    public WebSession(UniqueID ID, Application callingApplication, bool isValid, DateTime created, DateTime updated, string sessionXml, IPAddress remoteAddress, string remoteHost, string referringUrl, HttpBrowserCapabilities browserCapabilities) : base(ID, callingApplication, isValid, created, updated, sessionXml, remoteAddress, remoteHost) {
      _referringUrl = referringUrl;
      _browserCapabilities = browserCapabilities;
    }

    public string ReferringUrl {
      get { return _referringUrl; }
      set { _referringUrl = value; }
    }

    public HttpBrowserCapabilities BrowserCapabilities {
      get { return _browserCapabilities; }
      set { _browserCapabilities = value; }
    }
  }
}
