#region Using directives.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
#endregion

namespace PIDMonitor.Main
{
   /// <summary>
   /// A IContainer implementation that uses ServiceContainer for querying service objects.
   /// </summary>
   class AppContainer : Container
   {
      #region Properities
      /// <summary>
      /// Our service container.
      /// This is queried in GetService.
      /// Override of the container method.
      /// </summary>
      public IServiceContainer Services { get { return _services; } }
      #endregion

      #region Methods
      /// <summary>
      /// Get a service object from our Container's Services property.
      /// </summary>
      /// <param name="service">The type object of the service to retrieve.</param>
      /// <returns>An object that implements the requested service, null if the service object cannot be found.</returns>
      protected override object GetService(Type service)
      {
         // Services registered on this container are asked first.
         object ret = this.Services.GetService(service);

         // Only a missing service falls back to the base lookup, so a registered service hides one
         // the site could supply.
         if (ret == null)
            // Base implementation will use site object.
            ret = base.GetService(service);

         return ret;
      }
      #endregion

      #region Members
      private ServiceContainer _services = new ServiceContainer();
      #endregion
   }

   /// <summary>
   /// A container that uses a service provider for querying services.
   /// </summary>
   class ServiceProviderContainer : Container
   {
        private IServiceProvider _provider = null;

        #region Constructors and Destructor
        /// <summary>
        /// Creates a new instance of the ServiceProviderContainer class.
        /// </summary>
        /// <param name="provider">The provider to use for querying services.</param>
        public ServiceProviderContainer(IServiceProvider provider)
        {
            // A null provider is allowed; lookups then fall through to the base container.
            _provider = provider;
        }


        /// <summary>
        /// Creates a new instance of the ServiceProviderContainer class.
        /// All the components from the oldContainer parameter will be transfered to the 
        /// new container, even if the oldContainer is null.
        /// </summary>
        /// <param name="provider">The provider to use for querying services.</param>
        /// <param name="oldContainer">The old container, will transfer all the components it contains to this new container. Can be null.</param>
        public ServiceProviderContainer(IServiceProvider provider, IContainer oldContainer)
            : this(provider)
        {
            if (oldContainer != null)
            {
                // Removing a component while enumerating the old container's Components assumes
                // that enumeration is a snapshot; a live collection would throw or skip items.
                foreach (IComponent comp in oldContainer.Components)
                {
                    // A component can sit in only one container, so it is removed from the old one
                    // before it is added here.
                    oldContainer.Remove(comp);
                    Add(comp);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get the service object of the specified type.
        /// It first queries the Provider for the service.  If the object
        /// cannot be found, it will use the base Container.GetService function.
        /// <p><b>Note:</b>
        /// The Provider is set in the constructor and cannot be
        /// changed.</p>
        /// </summary>
        /// <param name="service">A type representing the service to request.</param>
        /// <returns>A service object of the specified type, null if no object of the
        /// requested type can be found.</returns>
        protected override object GetService(Type service)
        {
            object ret = null;

            // Provider services take precedence over anything reachable through the base
            // container.
            if (_provider != null)
            {
                // Try to get our service from the provider
                ret = _provider.GetService(service);
            }

            if (ret == null)
            {
                // Let the Container base class try to find it
                // This will check our om components collection.
                ret = base.GetService(service);
            }

            return ret;
        }
        #endregion
    }
}
