/*
 * Installer whose InstallBindings adds no bindings.
 */
using Signals;
using Zenject;
using UnityEngine;

namespace Installers
{
    public class SignalsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
