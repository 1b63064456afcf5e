/*
 * Tests the reflection extensions on small Customer and Address classes. Receivers are mostly cast
 * to object so that the object-typed extension calls apply. The tests cover parameter defaults,
 * reading and writing members, member types, dotted paths, lambda-selected members, dynamic
 * objects and generic types. They also check mapping a single member inside an AutoMapper
 * conversion, and the exceptions thrown for receivers of the wrong kind, methods and bad paths.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using AutoMapper;
using Mapping.Extensions;
using Xunit;

public class Address { public string City { get; set; } public string Street; }
public class Customer { public Address Home { get; set; } public int Age { get; set; } public string Greet(int count = 7, string name = null) => name; }
public class AddressDto { public string City { get; set; } }
public class CustomerDto { public AddressDto Home { get; set; } }

public class ReflectionExtensionsTests
{
    /// <summary>
    /// Single throws unless exactly one member has the name, so this helper only suits names that
    /// are not overloaded.
    /// </summary>
    static object Member(string name) => typeof(Customer).GetMember(name).Single();

    [Fact]
    public void ParameterDefaults()
    {
        // The ParameterInfo[] is assigned to object[] through array covariance. Greet's count
        // parameter defaults to 7, while Equals(object) has no default.
        object[] parameters = typeof(Customer).GetMethod("Greet").GetParameters();
        Assert.True(parameters[0].HasDefaultValue());
        Assert.Equal(7, parameters[0].GetDefaultValue());
        Assert.False(typeof(Address).GetMethod("Equals").GetParameters()[0].HasDefaultValue());
    }

    [Fact]
    public void ReadsAndWritesFieldsAndProperties()
    {
        var address = new Address();
        // Both members are held as object, so the same calls handle a field and a property.
        object street = typeof(Address).GetField("Street"), city = typeof(Address).GetProperty("City");
        street.SetMemberValue(address, "Main St");
        city.SetMemberValue(address, "Oslo");
        Assert.Equal("Main St", street.GetMemberValue(address));
        Assert.Equal("Oslo", address.City);
    }

    [Fact]
    public void MemberTypes()
    {
        Assert.Equal(typeof(int), Member("Age").GetMemberType());
        Assert.Equal(typeof(string), ((object)typeof(Address).GetField("Street")).GetMemberType());
        // For a method, the member type is its return type, which is string for Greet.
        Assert.Equal(typeof(string), Member("Greet").GetMemberType());
    }

    [Fact]
    public void DottedMemberPath()
    {
        var path = ReflectionExtensions.GetMemberPath(typeof(Customer), "Home.City");
        // The path has one member per dotted segment. City is looked up on Address, the type of
        // Home, not on Customer.
        Assert.Equal(new[] { Member("Home"), typeof(Address).GetProperty("City") }, path);
    }

    [Fact]
    public void MemberNamedByLambda()
    {
        Expression<Func<Customer, string>> street = x => x.Home.Street;
        // Casting the int to object adds a conversion node to the lambda body, and FindProperty
        // still finds Age through it.
        Expression<Func<Customer, object>> age = x => (object)x.Age;
        Assert.Equal(typeof(Address).GetField("Street"), ((object)street).GetFieldOrProperty());
        Assert.Equal(Member("Age"), ReflectionExtensions.FindProperty(age));
    }

    [Fact]
    public void DynamicObjects()
    {
        object expando = new ExpandoObject();
        Assert.True(expando.IsDynamic());
        Assert.True(typeof(ExpandoObject).IsDynamic());
        Assert.False(((object)new Address()).IsDynamic());
        Assert.False(typeof(Address).IsDynamic());
    }

    [Fact]
    public void GenericTypes()
    {
        Assert.Equal(typeof(List<string>), typeof(List<int>).ReplaceItemType(typeof(int), typeof(string)));
        Assert.True(typeof(List<int>).IsConstructedGenericType());
        Assert.False(typeof(List<>).IsConstructedGenericType());
    }

    [Fact]
    public void DefinedTypesOfAnAssembly()
    {
        object assembly = typeof(Customer).Assembly;
        // The defined types are compared as TypeInfo, so the expected type is converted with
        // GetTypeInfo.
        Assert.Contains(typeof(Customer).GetTypeInfo(), assembly.GetDefinedTypes());
    }

    [Fact]
    public void MapsOneMemberInsideAMapping()
    {
        object home = Member("Home");
        var mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<AddressDto, Address>();
            cfg.CreateMap<CustomerDto, Customer>().ConvertUsing((src, dest, ctx) =>
            {
                // dest is null when Map<Customer> creates the object and set when mapping into an
                // existing one. When dest is given, the existing Home is updated in place, so
                // Street survives and City is overwritten.
                var customer = dest ?? new Customer();
                customer.Home = (Address)(dest == null ? ctx.MapMember(home, src.Home) : ctx.MapMember(home, src.Home, dest));
                return customer;
            });
        }).CreateMapper();
        var source = new CustomerDto { Home = new AddressDto { City = "Oslo" } };

        Assert.Equal("Oslo", mapper.Map<Customer>(source).Home.City);
        var existing = new Customer { Home = new Address { Street = "Main St" } };
        var kept = existing.Home;
        mapper.Map(source, existing);
        Assert.Same(kept, existing.Home);
        Assert.Equal(("Oslo", "Main St"), (kept.City, kept.Street));
    }

    [Fact]
    public void ReceiverOfTheWrongTypeFailsAtTheCast()
    {
        // Each receiver is of the wrong kind: a string instead of a parameter, a Type instead of
        // an assembly, and a member instead of a mapping context. Each call fails at run time with
        // InvalidCastException.
        Assert.Throws<InvalidCastException>(() => "count".GetDefaultValue());
        Assert.Throws<InvalidCastException>(() => ((object)typeof(Customer)).GetDefinedTypes());
        Assert.Throws<InvalidCastException>(() => Member("Home").MapMember(null, new AddressDto()));
    }

    [Fact]
    public void MethodWhereFieldOrPropertyIsExpectedThrows()
    {
        // Greet is a method, so reading or writing it as a value is rejected.
        Assert.Throws<ArgumentOutOfRangeException>(() => Member("Greet").GetMemberValue(new Customer()));
        Assert.Throws<ArgumentOutOfRangeException>(() => Member("Greet").SetMemberValue(new Customer(), "x"));
    }

    [Fact]
    public void BadPathsThrow()
    {
        // ToList makes the path fully enumerated inside the Throws call, so the unknown Town
        // segment is reached even if the path is produced lazily.
        Assert.Throws<ArgumentOutOfRangeException>(() => ReflectionExtensions.GetMemberPath(typeof(Customer), "Home.Town").ToList());
        Expression<Func<Customer, object>> nested = x => x.Home.City;
        // A chained access such as x.Home.City is rejected, unlike the single member access to
        // Age.
        Assert.Throws<ArgumentException>(() => ReflectionExtensions.FindProperty(nested));
    }
}
