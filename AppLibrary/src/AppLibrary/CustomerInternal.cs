/*
 * Data shapes for a customer with its address, contact persons and extra field values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AppLibrary
{
    public class CustomerInternalContactPerson
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// Newtonsoft skips Id in both directions, so it is never sent in JSON or filled from it.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; }
    }

    public class CustomerInternal
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public List<CustomerInternalContactPerson> ContactPersons { get; set; }
        /// <summary>
        /// A list of pairs, so the same key may appear more than once.
        /// </summary>
        public List<KeyValuePair<string, string>> FieldValues { get; set; }
    }
}
