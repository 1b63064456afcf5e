/*
 * Shows the member extensions working on a reflected property held as a plain object. The code
 * reads the property's type and a dotted path, writes and reads a value through it, and then maps
 * just that one member inside an AutoMapper conversion.
 */
using System;
using System.Linq;
using AutoMapper;
using Mapping.Extensions;

class Address { public string City { get; set; } }
class AddressDto { public string City { get; set; } }
class Order { public Address ShipTo { get; set; } public int Quantity { get; set; } }
class OrderDto { public AddressDto ShipTo { get; set; } }

static class Program
{
    static void Main()
    {
        // The PropertyInfo is stored as object, which is the receiver type these extension calls
        // are made on.
        object shipTo = typeof(Order).GetProperty("ShipTo");
        var path = ReflectionExtensions.GetMemberPath(typeof(Order), "ShipTo.City");
        Console.WriteLine($"ShipTo has type {shipTo.GetMemberType().Name}; path ShipTo.City: {string.Join(" -> ", path.Select(m => m.Name))}");

        var order = new Order();
        object quantity = typeof(Order).GetProperty("Quantity");
        // Writes 3 into order.Quantity through the reflected property, and the next line reads it
        // back the same way.
        quantity.SetMemberValue(order, 3);
        Console.WriteLine($"Quantity set through the member: {quantity.GetMemberValue(order)}");

        var mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<AddressDto, Address>();
            // ConvertUsing replaces the whole OrderDto mapping. MapMember maps src.ShipTo through
            // the AddressDto-to-Address map configured above, and its result is cast to Address.
            cfg.CreateMap<OrderDto, Order>().ConvertUsing((src, dest, ctx) =>
                new Order { ShipTo = (Address)ctx.MapMember(shipTo, src.ShipTo) });
        }).CreateMapper();
        var mapped = mapper.Map<Order>(new OrderDto { ShipTo = new AddressDto { City = "Bergen" } });
        Console.WriteLine($"Mapped ShipTo: {mapped.ShipTo.GetType().Name} in {mapped.ShipTo.City}");
    }
}
