/*
 * Client-side entity for a category with a key, name, description and picture, serialized as a
 * data contract. Each setter does nothing when the value is unchanged. Otherwise it validates the
 * new value against the property's attributes before storing it, and raises change notifications
 * around the store. The identity used to track the entity is its CategoryID alone.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.DomainServices.Client;

namespace SilverlightApplication1.Web.Models
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web.Models")]
    public sealed class Category : Entity
    {
        private int _categoryID;
        private string _categoryName;
        private string _description;
        private byte[] _picture;

        /// <summary>
        /// CategoryID is the key; Editable(false, AllowInitialValue = true) still permits setting
        /// it on a new entity, and RoundtripOriginal sends its original value back along with
        /// changes.
        /// </summary>
        [Key]
        [Editable(false, AllowInitialValue = true)]
        [RoundtripOriginal]
        [DataMember()]
        public int CategoryID
        {
            get
            {
                return this._categoryID;
            }
            set
            {
                if ((this._categoryID != value))
                {
                    // Key changes raise only a property-change notification, not the data-member
                    // changing/changed pair that the other setters use.
                    this.ValidateProperty("CategoryID", value);
                    this._categoryID = value;
                    this.RaisePropertyChanged("CategoryID");
                }
            }
        }

        /// <summary>
        /// Validation in the setter rejects null or empty names and names longer than 15 characters
        /// before the field is changed.
        /// </summary>
        [Required()]
        [StringLength(15)]
        [DataMember()]
        public string CategoryName
        {
            get
            {
                return this._categoryName;
            }
            set
            {
                if ((this._categoryName != value))
                {
                    this.RaiseDataMemberChanging("CategoryName");
                    this.ValidateProperty("CategoryName", value);
                    this._categoryName = value;
                    this.RaiseDataMemberChanged("CategoryName");
                }
            }
        }

        [DataMember()]
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                if ((this._description != value))
                {
                    this.RaiseDataMemberChanging("Description");
                    this.ValidateProperty("Description", value);
                    this._description = value;
                    this.RaiseDataMemberChanged("Description");
                }
            }
        }

        [DataMember()]
        public byte[] Picture
        {
            get
            {
                return this._picture;
            }
            set
            {
                // Byte arrays are compared by reference, so assigning a different array with the
                // same contents still counts as a change.
                if ((this._picture != value))
                {
                    this.RaiseDataMemberChanging("Picture");
                    this.ValidateProperty("Picture", value);
                    this._picture = value;
                    this.RaiseDataMemberChanged("Picture");
                }
            }
        }

        /// <summary>
        /// Computes a value from the key properties of the Category instance.
        /// </summary>
        /// <returns>An object containing the key values of the current entity.</returns>
        public override object GetIdentity()
        {
            return this._categoryID;
        }
    }
}
