/*
 * Serves as one process-wide access point for platform-specific objects and for a small type
 * registry. The private constructor fixes three factories, and each Get method simply forwards to
 * one of them. RegisterInterfaceRealization and GetRealization share a dictionary that maps an
 * interface type to the implementation types registered for it.
 */
using System;
using System.Collections.Generic;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Utils;

namespace CydaTra
{
    public class PlatformDependentCreator
    {
        #region Singleton

        /// <summary>
        /// The static field initializer creates the instance eagerly, so the constructor and its
        /// factories run once, when the type is first used.
        /// </summary>
        private static readonly PlatformDependentCreator ThisInstance = new PlatformDependentCreator();

        public static PlatformDependentCreator Instance
        {
            get { return ThisInstance; }
        }

        #endregion
        
        #region Getters and factory methods

        public IUtils GetUtils()
        {
            return _utilsFactory.GetUtils();
        }

        public IConfigLoader GetConfigLoader()
        {
            return _configLoaderFactory.GetConfigLoader();
        }

        public BrirarelManager GetBrirarelManager()
        {
            return _brirarelManagerFactory.GetBrirarelManager();
        }

        /// <summary>
        /// A list is created for an interface on its first registration. Registering the same pair
        /// twice throws, but several different types may be added for one interface.
        /// </summary>
        public void RegisterInterfaceRealization(Type ifaceType, Type realizationType)
        {
            if (!_ifacesRealizationsDict.ContainsKey(ifaceType))
                _ifacesRealizationsDict.Add(ifaceType, new List<Type>());

            if (_ifacesRealizationsDict[ifaceType].Contains(realizationType))
                throw new Exception("Реализация интерфейса уже зарегистрирована. jkhfawiuw3hgwkj");

            _ifacesRealizationsDict[ifaceType].Add(realizationType);
        }

        /// <summary>
        /// Only the first registered type is instantiated, through its parameterless constructor.
        /// With nothing registered, or a type that is not a T, the result is null.
        /// </summary>
        public T GetRealization<T>() where T: class
        {
            if (_ifacesRealizationsDict.ContainsKey(typeof(T)))
            {
                foreach (var type in _ifacesRealizationsDict[typeof(T)])
                {
                    return Activator.CreateInstance(type) as T;
                }
            }
            return default(T);
        }

        #endregion

        #region Constructor

        private PlatformDependentCreator()
        {
            _utilsFactory = new WebSlUtilsFactory();
            _configLoaderFactory = new ConfigLoaderFactory();
            _brirarelManagerFactory = new MultyServerBrirarelManagerFactory();
        }

        #endregion
        
        private readonly IUtilsFactory _utilsFactory;
        private readonly IConfigLoaderFactory _configLoaderFactory;
        private readonly IBrirarelManagerFactory _brirarelManagerFactory;
        private readonly Dictionary<Type, List<Type>> _ifacesRealizationsDict = new Dictionary<Type, List<Type>>();
        
    }
}
