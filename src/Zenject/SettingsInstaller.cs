/*
 * Zenject scriptable object installer for settings, created from the Installers menu, whose
 * InstallBindings adds no bindings.
 */
using UnityEngine;

namespace Zenject
{
    [CreateAssetMenu(fileName = "SettingsInstaller", menuName = "Installers/SettingsInstaller")]
    public class SettingsInstaller : ScriptableObjectInstaller<SettingsInstaller>
    {
        public override void InstallBindings()
        {
        }
    }
}
