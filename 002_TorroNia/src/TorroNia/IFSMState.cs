/*
 * State contract whose Enter, Execute and Exit each receive the owning entity of type T.
 */
using UnityEngine;

namespace TorroNia
{
    public interface IFSMState<T>
    {
        void Enter(T stateEnt);

        void Execute(T stateEnt);

        void Exit(T stateEnt);
    }
}
