/*
 * Marks properties as not browsable according to the current server configuration. The provider
 * wraps the descriptor of its parent provider. The type descriptor wraps every property in
 * MyPropertyDescriptor, which forwards all value access to the wrapped descriptor but rebuilds its
 * attribute list on each read. When a property carries one of the feature attributes checked there
 * and Program.ConfigServer reports the feature off or a different country, a
 * BrowsableAttribute(false) is appended. With no ConfigServer, attributes pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Personaleinsatzplaner.Presentation.Helper
{
    /// <summary>
    /// Delegates value access, reset, serialisation and type information to the wrapped descriptor;
    /// only Attributes behaves differently.
    /// </summary>
    public class MyPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor that receives every forwarded call.
        /// </summary>
        System.ComponentModel.PropertyDescriptor o; //member variable of type PropertyDescriptor, private

        // constructor
        public MyPropertyDescriptor(System.ComponentModel.PropertyDescriptor originalProperty)
            : base(originalProperty)
        {
            o = originalProperty;
        }
        //Implement the abstract methods.
        //CanResetValue method
        public override bool CanResetValue(object component) { return o.CanResetValue(component); }
        public override object GetValue(object component) { return o.GetValue(component); }
        public override void ResetValue(object component) { o.ResetValue(component); }
        public override void SetValue(object component, object value) { o.SetValue(component, value); }
        public override bool ShouldSerializeValue(object component) { return o.ShouldSerializeValue(component); }
        /// <summary>
        /// Rebuilt on each access from the base attributes, so a configuration change takes effect
        /// on the next read without recreating descriptors.
        /// </summary>
        public override AttributeCollection Attributes
        {
            get
            {
                //filter the apttributes that arent applicable
                List<System.Attribute> attributes = base.Attributes.Cast<System.Attribute>().ToList();

                if (Program.ConfigServer != null)
                {
                    CountryAttribute ca = attributes.OfType<CountryAttribute>().FirstOrDefault();
                    if (ca != null)
                    {
                        // A CountryAttribute leaves the property browsable only when its code
                        // matches the configured country. A code other than AT or DE always leads
                        // to BrowsableAttribute(false).
                        bool currentAT = Program.ConfigServer.IstOesterreich && ca.Country == Enumeration.CountryCodes.AT;
                        bool currentDE = Program.ConfigServer.IstDeutschland && ca.Country == Enumeration.CountryCodes.DE;

                        if (!currentAT && !currentDE)
                        {
                            attributes.Add(new BrowsableAttribute(false));
                        }
                    }
                    var uis = attributes.OfType<UrlaubInStundenAttribute>().FirstOrDefault();
                    // Marked not browsable when the attribute's UrlaubInStunden value differs from
                    // the configuration's value, in either direction.
                    if (uis != null && Program.ConfigServer.UrlaubInStunden != uis.UrlaubInStunden)
                    {
                        attributes.Add(new BrowsableAttribute(false));
                    }
                    // Each of the remaining feature attributes marks the property not browsable
                    // while the matching configuration switch is off.
                    if (attributes.OfType<Ellemex2GoAttribute>().FirstOrDefault() != null && !Program.ConfigServer.Ellemex2GoAktiviert)
                    {
                        attributes.Add(new BrowsableAttribute(false));
                    }

                    if (attributes.OfType<ArbeitsvereinbarungErweitertAttribute>().FirstOrDefault() != null && !Program.ConfigServer.ArbeitsVereinbarungErweitert)
                    {
                        attributes.Add(new BrowsableAttribute(false));
                    }

                    if (attributes.OfType<MobilerEinsatzplanAttribute>().FirstOrDefault() != null && !Program.ConfigServer.MobilerEinsatzplanAktiviert)
                    {
                        attributes.Add(new BrowsableAttribute(false));
                    }

                    // For the premium attribute, a PraemienFaktor of exactly 0 counts as switched
                    // off.
                    if(attributes.OfType<UmsatzpraemieAttribute>().FirstOrDefault() != null && Program.ConfigServer.PraemienFaktor == 0m)
                    {
                        attributes.Add(new BrowsableAttribute(false));
                    }
                }

                //return current filtered in list to be shown
                return new AttributeCollection(attributes.ToArray());
            }
        }
        public override Type ComponentType { get { return o.ComponentType; } }
        public override Boolean IsReadOnly { get { return o.IsReadOnly; } }
        public override Type PropertyType { get { return o.PropertyType; } }
    }

    /// <summary>
    /// Replaces each property in the inner descriptor's list with a MyPropertyDescriptor wrapper;
    /// everything else comes from the inner descriptor.
    /// </summary>
    public class MyTypeDescriptor : CustomTypeDescriptor
    {
        // constructor
        public MyTypeDescriptor(ICustomTypeDescriptor originalDescriptor) : base(originalDescriptor) { }

        //Override the two GetProperties methods.
        public override PropertyDescriptorCollection GetProperties()
        {
            // An empty filter array applies no attribute filtering, so every property is returned
            // and wrapped.
            return GetProperties(new Attribute[] { });
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Every descriptor returned by the inner descriptor is wrapped, and the original order
            // is kept.
            PropertyDescriptor[] properties = base.GetProperties(attributes).Cast<PropertyDescriptor>().Select(p => new MyPropertyDescriptor(p)).ToArray();
            return new PropertyDescriptorCollection(properties);
        }
    }
    /// <summary>
    /// Uses the provider currently registered for object as its parent, so type descriptions come
    /// from that provider and are only wrapped here.
    /// </summary>
    public class MyTypeDescriptionProvider : TypeDescriptionProvider
    {
        // constructor
        public MyTypeDescriptionProvider() : base(TypeDescriptor.GetProvider(typeof(object))) { }

        //return the  item requested
        public override ICustomTypeDescriptor GetTypeDescriptor(Type type, object o)
        {
            // A new wrapper is created on every request, so nothing is cached at this level.
            return new MyTypeDescriptor(base.GetTypeDescriptor(type, o));
        }
    }
}
