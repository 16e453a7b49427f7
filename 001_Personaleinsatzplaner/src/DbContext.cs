/*
 * Minimal type descriptor context that only carries a DatenZentrum, so converters such as
 * DatenbankKlassenConverter resolve objects against it instead of Program.Stamm; every other
 * member returns null or false, or does nothing.
 */
using System;
using System.ComponentModel;

namespace Personaleinsatzplaner
{
    public class DbContext : ITypeDescriptorContext, IServiceProvider
    {
        public DbContext(DatenZentrum datenbankZentrum)
        {
            this.DatenbankZentrum = datenbankZentrum;
        }

        public IContainer Container => null;

        public object Instance => null;

        public PropertyDescriptor PropertyDescriptor => null;

        public DatenZentrum DatenbankZentrum { get; }

        public object GetService(Type serviceType) => null;

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging() => false;
    }
}
