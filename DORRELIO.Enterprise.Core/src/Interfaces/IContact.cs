/*
 * Contact details for an identified entity: e-mail, three phone numbers, company, title, address,
 * city, state and zip code.
 */
namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IContact : IBase {
    string EMail { get; set; }

    string BusinessPhone { get; set; }
    string FaxPhone { get; set; }
    string MobilePhone { get; set; }

    string Company { get; set; }
    string Title { get; set; }

    string Address { get; set; }
    string City { get; set; }
    string State { get; set; }
    string ZipCode { get; set; }
  }
}
