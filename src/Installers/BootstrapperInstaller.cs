/*
 * Binds one Bootstrapper instance to itself and to each interface it implements.
 */
using Crossword;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class BootstrapperInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<Bootstrapper>().AsSingle();
        }
    }
}
