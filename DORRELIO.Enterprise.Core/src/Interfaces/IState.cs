/*
 * Contract for state records: lookup by code, listing all or by a container string, and create,
 * delete and update calls.
 */
using System.Collections;

using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IState {
    LocationState GetStateByCode(string code);

    IList GetStatesByContainer(string container);
    IList GetStates();

    void CreateState(LocationState stateToCreate);
    void DeleteState(LocationState stateToDelete);
    void UpdateState(LocationState stateToUpdate);
  }
}
