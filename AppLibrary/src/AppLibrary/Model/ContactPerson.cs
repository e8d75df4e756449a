/*
 * Stores one contact's details and joins first and last name.
 */
using System;

namespace AppLibrary.Model
{
	public class ContactPerson
	{
		public String FirstName { get; set; }
		public String LastName { get; set; }
		public String Email { get; set; }
		public String Phone { get; set; }
		public String Position { get; set; }

		public String Name
		{
			get
			{
				// Null parts concatenate as empty strings.
				return FirstName + " " + LastName;
			}
		}
	}
}
