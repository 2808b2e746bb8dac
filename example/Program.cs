// The example host: starts GantryApplicationModule on a SQLite file and serves the module's jobs from typed commands,
// one a line on standard input: <Name>.<Method> <JSON array of arguments>.
using System.Reflection;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Authorization;
using Volo.Abp.Modularity;
using Zalvotia.Ics.Gantry;
using Zalvotia.Ics.Gantry.EntityFrameworkCore;

var provider = Program.Start(options => options.UseSqlite($"Data Source={(args.Length > 0 ? args[0] : "gantry.db")}"));
var types = typeof(GantryApplicationModule).Assembly.GetExportedTypes().Concat(typeof(AbpModule).Assembly.GetExportedTypes()).ToList();
var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
while (Console.ReadLine() is { } line)
{
    if (line.IsNullOrWhiteSpace()) continue;
    try
    {
        var command = line.Split(' ', 2);
        var dot = command[0].LastIndexOf('.');
        var (name, methodName) = (command[0][..dot], command[0][(dot + 1)..]);
        var arguments = command.Length > 1 ? JsonSerializer.Deserialize<JsonElement[]>(command[1])! : [];
        var type = types.FirstOrDefault(x => x.Name == name) ?? throw new ArgumentException($"Unknown service: {name}");
        var method = type.GetInterfaces().Prepend(type).SelectMany(x => x.GetMethods())
            .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length >= arguments.Length)
            ?? throw new MissingMethodException(name, methodName);
        var parameters = method.GetParameters().Select((x, i) => i < arguments.Length ? arguments[i].Deserialize(x.ParameterType, json)
            : x.HasDefaultValue ? x.DefaultValue : null).ToArray();
        using var scope = provider.CreateScope();
        var result = method.Invoke(scope.ServiceProvider.GetRequiredService(type), parameters);
        if (result is Task task)
        {
            await task;
            result = method.ReturnType.GetProperty(nameof(Task<object>.Result))?.GetValue(task);
        }
        Console.WriteLine(result is null ? "ok" : JsonSerializer.Serialize(result, json));
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + (e is TargetInvocationException { InnerException: { } inner } ? inner : e).Message);
    }
}

public partial class Program
{
    /// <summary>Starts the module on the given database, creates its tables when they are missing, and grants the module's policy names.</summary>
    public static IServiceProvider Start(Action<DbContextOptionsBuilder> database)
    {
        var services = new ServiceCollection();
        services.AddDbContext<GantryDbContext>(database);
        var provider = AbpApplicationFactory.Create<GantryApplicationModule>(services);
        using (var scope = provider.CreateScope())
            scope.ServiceProvider.GetRequiredService<GantryDbContext>().Database.EnsureCreated();
        string[] managed = ["GantryClient", "GantryClientRailClampNode", "GantryClientWindproofNode", "GantryFaceRecord"];
        provider.GetRequiredService<GrantedPolicies>().Names.UnionWith(managed
            .SelectMany(x => new[] { "", ".Create", ".Update", ".Delete" }.Select(action => $"Gantry.{x}{action}"))
            .Concat(["Gantry.GantryRecord", "Gantry.GantryRailClampRecord", "Gantry.GantryWindproofRecord"]));
        return provider;
    }
}
