/*
 * Maps service Types to an instance or a ServiceCreatorCallback in a Hashtable created on first
 * use. GetService answers the types in DefaultServices with the container itself, runs a stored
 * callback once and caches its result in place of the callback, and asks the parent provider when
 * nothing local results. The promote overloads pass the add or remove to the parent's
 * IServiceContainer when the parent supplies one, and otherwise act locally.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;

namespace Braromex.Control.Utility {
public class ServiceContainer : MarshalByRefObject, IServiceContainer, IServiceProvider, IDisposable {
	private static Type[] InternalServices;

	private IServiceProvider     parentProvider;
	private Hashtable            services;

	public ServiceContainer() {
	}

	public ServiceContainer( IServiceProvider parentProvider ) {
		this.parentProvider = parentProvider;
	}

	static ServiceContainer() {
		InternalServices = new Type[] { typeof( IServiceContainer ), typeof( ServiceContainer ) };
	}

	/// <summary>
	/// A null lease gives this MarshalByRefObject an unlimited remoting lifetime.
	/// </summary>
	public override object InitializeLifetimeService() {
		return null;
	}

	public void AddService( Type serviceType, ServiceCreatorCallback callback ) {
		this.AddService( serviceType, callback, promote: false );
	}

	public void AddService( Type serviceType, object serviceInstance ) {
		this.AddService( serviceType, serviceInstance, promote: false );
	}

	public virtual void AddService( Type serviceType, ServiceCreatorCallback callback, bool promote ) {
		if ( promote ) {
			IServiceContainer container = this.Container;
			if ( container != null ) {
				container.AddService( serviceType, callback, promote );
				return;
			}
		}
		if ( serviceType == null ) {
			throw new ArgumentNullException("serviceType");
		}
		if ( callback == null ) {
			throw new ArgumentNullException("callback");
		}
		// Keys are unique: adding a type again throws rather than replacing the entry, so call
		// RemoveService first.
		if ( this.Services.ContainsKey( serviceType ) ) {
			throw new ArgumentException( string.Format( "Type {0} already exists in container", serviceType.FullName ), "serviceType");
		}
		this.Services[serviceType] = callback;
	}

	public virtual void AddService( Type serviceType, object serviceInstance, bool promote ) {
		if ( promote ) {
			IServiceContainer container = this.Container;
			if ( container != null ) {
				container.AddService( serviceType, serviceInstance, promote );
				return;
			}
		}
		if ( serviceType == null ) {
			throw new ArgumentNullException( "serviceType" );
		}
		if ( serviceInstance == null ) {
			throw new ArgumentNullException( "serviceInstance" );
		}
		// The assignability check is skipped for callbacks passed through this overload and for
		// COM objects, whose runtime type need not implement serviceType.
		if ( serviceInstance as ServiceCreatorCallback == null ) {
			if ( !serviceInstance.GetType().IsCOMObject ) {
				if ( !serviceType.IsAssignableFrom( serviceInstance.GetType() ) ) {
					throw new ArgumentException( string.Format( "Service type {0} is not assignable from the service instance", serviceType.FullName ) );
				}
			}
		}
		if ( this.Services.ContainsKey( serviceType ) ) {
			throw new ArgumentException( string.Format( "Type {0} already exists in container", serviceType.FullName ), "serviceType" );
		}
		this.Services[serviceType] = serviceInstance;
	}

	public void Dispose() {
		this.Dispose( true );
	}

	protected virtual void Dispose( bool disposing ) {
		if ( disposing ) {
			// The table is detached before its values are disposed, so a second Dispose finds null
			// and does nothing, while a later AddService starts a new empty table.
			Hashtable services = this.services;
			this.services = null;
			if ( services != null ) {
				foreach ( Object obj in services.Values ) {
					if ( obj as IDisposable != null ) {
						( ( IDisposable ) obj ).Dispose();
					}
				}
			}
		}
	}

	public virtual Object GetService( Type serviceType ) {
		Object inst = null;
		Type[] defaultServices = this.DefaultServices;
		for ( int i = 0; i < defaultServices.Length; i++ ) {
			if ( serviceType == defaultServices[i] ) {
				inst = this;
				break;
			}
		}
		if ( inst == null ) {
			// Hashtable returns null for a missing key, which leads to the parent lookup below.
			inst = this.Services[serviceType];
		}
		if ( inst as ServiceCreatorCallback != null ) {
			inst = ( (ServiceCreatorCallback)inst )( this, serviceType );
			if ( inst != null ) {
				if ( !inst.GetType().IsCOMObject ) {
					if ( !serviceType.IsAssignableFrom( inst.GetType() ) ) {
						inst = null;
					}
				}
			}
			// The result replaces the callback even when it is null, because the callback returned
			// nothing or the wrong type. The callback therefore never runs again for this type,
			// and a stored null sends every later lookup to the parent.
			this.Services[serviceType] = inst;
		}
		if ( inst == null && this.parentProvider != null ) {
			inst = this.parentProvider.GetService( serviceType );
		}
		return inst;
	}

	public void RemoveService( Type serviceType ) {
		this.RemoveService( serviceType, promote: false );
	}

	public virtual void RemoveService( Type serviceType, bool promote ) {
		if ( promote ) {
			IServiceContainer container = this.Container;
			if ( container != null ) {
				container.RemoveService( serviceType, promote );
				return;
			}
		}
		if ( serviceType == null ) {
			throw new ArgumentNullException( "serviceType" );
		}
		this.Services.Remove( serviceType );
	}

	/// <summary>
	/// DefaultServices includes IServiceContainer, so a parent ServiceContainer answers with
	/// itself, and promoted calls land in the parent's own table.
	/// </summary>
	private IServiceContainer Container {
		get {
			IServiceContainer container = null;
			if ( this.parentProvider != null ) {
				container = ( IServiceContainer ) this.parentProvider.GetService( typeof( IServiceContainer ) );
			}
			return container;
		}
	}

	/// <summary>
	/// Subclasses can override this to add more types that resolve to the container itself.
	/// </summary>
	protected virtual Type[] DefaultServices {
		get {
			return InternalServices;
		}
	}

	private Hashtable Services {
		get {
			if ( this.services == null ) {
				this.services = new Hashtable();
			}
			return this.services;
		}
	}
}
}
