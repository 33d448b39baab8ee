/*
 * Adds, updates or removes a course's briefcase entry depending on Params.Enabled, running the
 * work on a thread-pool task for each subscription. The params are mapped to a briefcase record
 * and matched by CourseId against all stored records. The record is then upserted when enabled or
 * deleted when disabled, and success is signalled by a single null value followed by completion.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using IxveTec.Mappers.Database;
using IxveTec.Repositories;

namespace IxveTec.Interactors.Briefcase;

public class SetToBriefcaseUseCase : BaseUseCase<object, SetToBriefcaseUseCase.Params>
{
    public class Params
    {
        public string CourseId { get; set; }
        public string BookId { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string OwnerProfileId { get; set; }
        public bool Enabled { get; set; }
    }

    private IBriefcaseRepository BriefcaseRepo;

    public SetToBriefcaseUseCase(
        IBriefcaseRepository briefcaseRepository
    )
    {
        this.BriefcaseRepo = briefcaseRepository;
    }

    protected override IObservable<object> BuildObservable(Params param)
    {
        return Observable.Create<object>(
            (observer) =>
            {
                return System.Threading.Tasks.Task.Run(()=>
                {
                    try
                    {
                        var item = BriefcaseTableModelMapper.Map(param);
                        
                        // Returning here skips OnNext, so a record without a course id completes
                        // the sequence with no value and no error.
                        if (item == null || item.CourseId == null) return;

                        // Only the first stored record with this CourseId is considered.
                        var alreadyInBriefcase = BriefcaseRepo
                            .GetAll()
                            .Where(x => x.CourseId == item.CourseId)
                            .FirstOrDefault();                        
                        
                        if (param.Enabled)
                        {
                            if (alreadyInBriefcase != null)
                            {
                                // Reusing the stored Id makes Set overwrite the existing record
                                // instead of creating a second one for the same course.
                                item.Id = alreadyInBriefcase.Id;
                                BriefcaseRepo.Set(item);
                            }
                            else
                            {
                                BriefcaseRepo.Add(item); 
                            }
                        }
                        else
                        {
                            // Disabling a course that is not in the briefcase does nothing but
                            // still emits null.
                            if (alreadyInBriefcase != null)
                            {
                                BriefcaseRepo.RemoveById(alreadyInBriefcase.Id);
                            }
                        }
                        
                        observer.OnNext(null);
                    }
                    catch (Exception err)
                    {
                        observer.OnError(err);
                    }
                    finally
                    {
                        observer.OnCompleted();
                    } 
                });
            }
        );
    }
}
