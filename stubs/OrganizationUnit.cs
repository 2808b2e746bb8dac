// Stand-in for the maker's Zalvotia.Ics.OrganizationUnit module: its modules and the employees, kept in memory for the life of the program.
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.OrganizationUnit
{
    public class OrganizationUnitApplicationContractsModule : AbpModule;

    public class OrganizationUnitApplicationModule : AbpModule;
}

namespace Zalvotia.Ics.OrganizationUnit.Employees
{
    public class Employee
    {
        public Guid? TenantId { get; set; }
        public string EmployeeCode { get; set; } = "";
        public string? SpecialNo { get; set; }
        public string? Phone { get; set; }
    }

    public interface IEmployeeRepository
    {
        Task<Employee?> GetAsync(Guid? tenantId, string employeeCode);
    }

    public class InMemoryEmployeeRepository : IEmployeeRepository, ISingletonDependency
    {
        private readonly List<Employee> _employees = [];

        public void Add(Employee employee) => _employees.Add(employee);

        public Task<Employee?> GetAsync(Guid? tenantId, string employeeCode)
            => Task.FromResult(_employees.FirstOrDefault(x => x.TenantId == tenantId && x.EmployeeCode == employeeCode));
    }
}
