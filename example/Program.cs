// The example host: starts GantryApplicationModule on a SQLite file (the first argument) and serves typed commands
// from standard input, one a line: <Name>.<Method> <JSON array of arguments>.
using System.Reflection;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Authorization;
using Volo.Abp.Modularity;
using Zalvotia.Ics.Gantry;
using Zalvotia.Ics.Gantry.EntityFrameworkCore;

var provider = Program.Start(x => x.UseSqlite($"Data Source={(args.Length > 0 ? args[0] : "gantry.db")}"));
// Services are found by simple type name: first among the module's exported types, then in the
// assembly that holds AbpModule. On a duplicate name, the first match wins.
var types = typeof(GantryApplicationModule).Assembly.GetExportedTypes().Concat(typeof(AbpModule).Assembly.GetExportedTypes()).ToList();
var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
while (Console.ReadLine() is { } line)
{
    try
    {
        var parts = line.Split(' ', 2);
        // The last dot splits the service name from the method name. If there is no dot, the index
        // -1 is raised to 0, so the slices stay in range. Example:
        // "IGantryClientAppService.GetByDeviceNoAsync [\"D1\"]" yields that interface, that method
        // and one argument.
        var (command, dot) = (parts[0], Math.Max(0, parts[0].LastIndexOf('.')));
        var arguments = JsonSerializer.Deserialize<JsonElement[]>(parts.Length > 1 ? parts[1] : "[]");
        var type = types.FirstOrDefault(x => x.Name == command[..dot]) ?? throw new ArgumentException("Unknown service: " + command);
        // The type's own methods come first, then those of every interface it implements, so the
        // inherited CRUD methods are found too. The first method with that name and enough
        // parameters wins, so for overloads the choice follows reflection order.
        var method = type.GetInterfaces().Prepend(type).SelectMany(x => x.GetMethods())
            .FirstOrDefault(x => x.Name == command[(dot + 1)..] && x.GetParameters().Length >= arguments.Length) ?? throw new MissingMethodException("Unknown method: " + command);
        var parameters = method.GetParameters().Select((x, i) => i < arguments.Length ? arguments[i].Deserialize(x.ParameterType, json)
            : x.IsOptional ? x.DefaultValue : throw new ArgumentException("Missing argument: " + x.Name)).ToArray();
        // A scope per command gives each command fresh scoped services, such as the DbContext, the
        // current tenant and the data filter.
        using var scope = provider.CreateScope();
        var result = method.Invoke(scope.ServiceProvider.GetRequiredService(type), parameters);
        if (result is Task task)
        {
            await task;
            // A plain Task has no public Result property, so the result becomes null and the
            // command prints ok.
            result = method.ReturnType.GetProperty("Result")?.GetValue(task);
        }
        Console.WriteLine(result is null ? "ok" : JsonSerializer.Serialize(result, json));
    }
    catch (Exception e)
    {
        // When the invoked method throws synchronously, reflection wraps the exception in
        // TargetInvocationException, so the inner message is printed instead.
        Console.WriteLine("error: " + (e is TargetInvocationException { InnerException: { } inner } ? inner : e).Message);
    }
}

public partial class Program
{
    // what the host does at its start: the database, the module, and the module's policy names granted to the current user
    public static IServiceProvider Start(Action<DbContextOptionsBuilder> database)
    {
        var provider = AbpApplicationFactory.Create<GantryApplicationModule>(new ServiceCollection().AddDbContext<GantryDbContext>(database));
        using (var scope = provider.CreateScope())
            scope.ServiceProvider.GetRequiredService<GantryDbContext>().Database.EnsureCreated();
        string[] managed = ["GantryClient", "GantryClientRailClampNode", "GantryClientWindproofNode", "GantryFaceRecord"];
        // Each managed name gets its base policy plus .Create, .Update and .Delete, for example
        // Gantry.GantryClient.Update. That gives 16 names, plus 3 record read policies. The set is
        // a singleton, so the grant holds in every scope.
        provider.GetRequiredService<GrantedPolicies>().Names.UnionWith(managed.SelectMany(x => new[] { "", ".Create", ".Update", ".Delete" }.Select(y => $"Gantry.{x}{y}"))
            .Concat(["Gantry.GantryRecord", "Gantry.GantryRailClampRecord", "Gantry.GantryWindproofRecord"]));
        return provider;
    }
}
