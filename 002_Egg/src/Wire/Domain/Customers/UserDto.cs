using System.Collections.Generic;

namespace Egg.Wire.Domain.Customers
{
    public class UserDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Permission names by warehouse id; key 0 holds those for every warehouse.
        /// </summary>
        public Dictionary<int, List<string>> Permissions { get; set; } = new Dictionary<int, List<string>>();
    }
}
