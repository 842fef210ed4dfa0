/*
 * Response wrapper whose data carries a list of UserDegree entries.
 */
using System.Collections.Generic;

public class DegreeInfo : HeaderData
{
    public DegreeInfoDetail data;
}

public class DegreeInfoDetail
{
    public List<UserDegree> user_degree_list;
}
