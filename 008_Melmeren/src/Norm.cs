namespace Melmeren;

/// <summary>
/// Bemessungsnormen; <see cref="ABaunorm.New"/> ordnet jedem Wert seine Normklasse zu.
/// Binär als byte gespeichert.
/// </summary>
public enum Norm : byte
{
    Ec2_11 = 0,
    Ec2_DEU = 1, DE = Ec2_DEU, Ec2_NA_DNK = Ec2_DEU, Ec2_SWE = Ec2_DEU,
    Ec2_BS = 2, Ec2_GBR = Ec2_BS,
    Sia262 = 3,
    Ec2_AUT = 4,
    Aci318m = 5, ACI318_14_Imperial = Aci318m, US = Aci318m,
    Ec2_ITA = 6,
    Ec2_BEL = 7,
    Ec2_NOR = 8,
    Ec2_FRA = 9,
    AS_3600 = 10,
    Ec2_ESP = 11,
}
